/*
 * Creates the rows of the refined-search facet list. Each row is inflated from its layout with a
 * new binding context that shares the adapter's inflater holder. Each row also receives the
 * selection-changed command, which the row runs with its facet value whenever its checkbox
 * toggles.
 */
namespace MeltaVo.Droid.Code.Vacancies.VacanciesRefinedSearch
{
    using Android.Content;
    using Android.Views;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MileFen.Droid.Source.Molecules.ListViews;
    using MeltaVo.Core.Model.Vacancies;
    using MeltaVo.Droid;

    using Resource = global::MeltaVo.Droid.Resource;

    public class VacanciesRefinedSearchAdapter : MileFen.Droid.Source.Molecules.ListViews.ListViewAdapter
    {
        /// <summary>
        /// The same command instance is passed to every row this adapter creates.
        /// </summary>
        private IMvxAsyncCommand<SearchFacetValue> _selectionChangedCommand;
        public VacanciesRefinedSearchAdapter(IMvxAndroidBindingContext bindingContext, IMvxAsyncCommand<SearchFacetValue> selectionChangedCommand) : base(bindingContext)
        {
            _selectionChangedCommand = selectionChangedCommand;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A binding context per row keeps each row's bindings separate from the list's own
            // context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Passing false leaves attaching the view to the list.
            var itemView = bindingContext.BindingInflate(Resource.Layout.adapter_vacancies_refined_search_result, parent, false);
            return new VacanciesRefinedSearchViewHolder(itemView, bindingContext, parent.Context, _selectionChangedCommand);
        }
    }
}
