/*
 * Holds one facet row of the refined search: a checkbox selector whose toggle runs the
 * selection-changed command with the row's SearchFacetValue. The toggle handler is attached in the
 * constructor and detached in Dispose. A data context of any other type is logged through a trace
 * instead of running the command.
 */
namespace MeltaVo.Droid.Code.Vacancies.VacanciesRefinedSearch
{
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using RadioGroup = global::Android.Widget.RadioGroup;
    using MileFen.Droid.Source.Molecules.ListViews;
    using MileFen.Droid.Source.Molecules.Selectors;
    using MeltaVo.Core.Model.Vacancies;
    using MeltaVo.Core.Utils;

    public class VacanciesRefinedSearchViewHolder : MileFen.Droid.Source.Molecules.ListViews.ListViewViewHolder
    {
        private readonly Context _context;

        private IMvxAsyncCommand<SearchFacetValue> _selectionChangedCommand;

        /// <summary>
        /// The selector is looked up once in the constructor and reused while the holder is
        /// recycled for other items.
        /// </summary>
        private readonly CheckBoxSelector _vacancy_search_facet_selector;
        public VacanciesRefinedSearchViewHolder(View itemView, IMvxAndroidBindingContext bindingContext, Context context, IMvxAsyncCommand<SearchFacetValue> selectionChangedCommand) : base(itemView, bindingContext)
        {
            this._context = context;
            _selectionChangedCommand = selectionChangedCommand;
            _vacancy_search_facet_selector = itemView.FindViewById<CheckBoxSelector>(Resource.Id.vacancy_search_facet_selector);
            // Titles are kept to a single line.
            _vacancy_search_facet_selector.TitleTextField.MultipleLines = false;
            // Removing the handler before adding it ensures it is attached at most once.
            _vacancy_search_facet_selector.ImageToggleButton.CheckedStateChanged -= OnCheckedStateChanged;
            _vacancy_search_facet_selector.ImageToggleButton.CheckedStateChanged += OnCheckedStateChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_vacancy_search_facet_selector != null)
                {
                    // The handler is detached only on an explicit dispose.
                    _vacancy_search_facet_selector.ImageToggleButton.CheckedStateChanged -= OnCheckedStateChanged;
                }
            }
            base.Dispose(disposing);
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // A layout is requested each time the row is attached to the window.
            this._vacancy_search_facet_selector?.RequestLayout();
        }

        private void OnCheckedStateChanged(object sender, bool e)
        {
            // The checked value in e is not used; the command receives the facet value from
            // DataContext instead.
            ExcuteSelectionChangedCommand();
        }

        private void ExcuteSelectionChangedCommand()
        {
            if (DataContext is SearchFacetValue searchfacetvalue)
            {
                // The command is started without being awaited. A null command is skipped.
                _selectionChangedCommand?.ExecuteAsync(searchfacetvalue);
            }
            else
            {
                // A row bound to something other than a SearchFacetValue only logs the unexpected
                // data context.
                LogTrace.TaggedTrace(nameof(VacanciesRefinedSearchViewHolder), $"OnCheckedStateChanged: unexpected datacontext: {DataContext}");
            }
        }


    }
}
