/*
 * Shows a thank-you screen after a direct application, with personalized vacancy sections listed
 * below a header and a bottom-sheet button. OnCreate finds the views and builds one
 * VacanciesPersonalizedViewHelper, then applies the bindings; the last binding pushes the view
 * model's section collection into PersonalizedVacancyResultItems. That setter subscribes the
 * helper to collection changes and rebuilds every row. Each section gets an inflated,
 * binding-aware layout wrapped in a VacanciesPersonalizedViewHolder, inserted at the same index in
 * _viewHolders and in the content container. The helper receives the scroll view, the container,
 * the holder list and both rebuild methods, so it shares that state with the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Transitions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyThankYou;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Vacancies.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MeltaVo.Droid.Code.Vacancies.DirectApplyThankYou
{
    /// <summary>
    /// VacanciesDirectApplyThankYou page
    /// </summary>
    [Activity(Label = "Vacancies detail",
        WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class VacanciesDirectApplyThankYouActivity : BaseActivity<VacanciesDirectApplyThankYouViewModel>
    {
        /// <summary>
        /// Passed by reference to the helper, so both sides work on one list; it is only cleared
        /// and refilled in place, never replaced, which keeps the helper's reference valid.
        /// </summary>
        private readonly List<VacanciesPersonalizedViewHolder> _viewHolders = new List<VacanciesPersonalizedViewHolder>();
        /// <summary>
        /// Created once in OnCreate before the bindings are applied; the
        /// PersonalizedVacancyResultItems setter subscribes to collection changes only when this is
        /// already set, so creating it later would leave the first collection unwatched.
        /// </summary>
        private VacanciesPersonalizedViewHelper _vacanciesPersonalizedViewHelper;
        private Container _personalizedVacanciesContentContainer;

        /// <summary>
        /// In charge of handling the suscription to the collection of ViewModel.
        /// </summary>
        private IDisposable _subscription;

        private Header _header;
        private ScrollView _scrollView;
        private SingleTextButtonBottomSheet _bottomSheet;
        private ImageView _imageView;
        private MvxObservableCollection<PersonalizedVacancySection> _personalizedVacancyResultItems;

        public MvxObservableCollection<PersonalizedVacancySection> PersonalizedVacancyResultItems
        {
            get => _personalizedVacancyResultItems;
            set
            {
                // Compares the main looper with the current thread's looper; off the main thread
                // it only logs a warning and does not stop the assignment.
                if (Looper.MainLooper != Looper.MyLooper())
                {
                    Debug.WriteLine("WARNING: Setting VacanciesDirectApplyThankYou.PersonalizedVacancyResultItems contents in thread different then the Main thread.");
                }

                // Assigning the same collection instance again does nothing, so a repeated binding
                // update neither drops the subscription nor rebuilds the rows.
                if (value == _personalizedVacancyResultItems)
                {
                    return;
                }

                // The old collection's subscription is dropped first, so changes to a collection
                // that is no longer shown stop reaching the helper.
                _subscription?.Dispose();
                _subscription = null;

                _personalizedVacancyResultItems = value;

                if (value != null && _vacanciesPersonalizedViewHelper != null)
                {
                    _subscription = value.WeakSubscribe(_vacanciesPersonalizedViewHelper.OnItemsSourceCollectionChanged);
                }

                // Also runs for null, which removes every row and leaves the container empty.
                NotifyDataSetChanged();
            }
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.vacancies_direct_apply_thank_you_layout);
            _header = FindViewById<Header>(Resource.Id.headerVacanciesThankYou);
            _bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.bottomSheetVacanciesThankYou);
            _scrollView = FindViewById<ScrollView>(Resource.Id.vacanciesThankYouPersonalizedJobsResultScrollView);
            _imageView = FindViewById<ImageView>(Resource.Id.imageViewVacanciesThankYou);
            _personalizedVacanciesContentContainer = FindViewById<Container>(Resource.Id.vacanciesPersonalizedContentContainer);
            
            if (_vacanciesPersonalizedViewHelper == null)
            {
                _vacanciesPersonalizedViewHelper = new VacanciesPersonalizedViewHelper(
                    _scrollView,
                    _personalizedVacanciesContentContainer,
                    _viewHolders,
                    CreateViewHolderForItemAtIndex,
                    NotifyDataSetChanged);
            }
            var set = this.CreateBindingSet<VacanciesDirectApplyThankYouActivity, VacanciesDirectApplyThankYouViewModel>();
            set.Bind(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            set.Bind(_header)
                .For(v => v.BackgroundColor)
                .To(vm => vm.HeaderBackgroundColor);

            set.Bind(_header)
                .For(v => v.EndBackgroundColor)
                .To(vm => vm.HeaderEndBackgroundColor);

            set.Bind(_bottomSheet.FirstTextButton)
                .For(x => x.Text)
                .To(vm => vm.SearchMoreButtonText);

            set.Bind(_bottomSheet.FirstTextButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.SearchMoreJobsCommand);

            set.Bind(_imageView)
                .For(v => v.HasMask)
                .To(vm => vm.HasCurve);

            // Bound last and applied through the setter, so the rows are built only after the
            // helper and all views exist.
            set.Bind(this)
                .For(p => p.PersonalizedVacancyResultItems)
                .To(vm => vm.PersonalizedVacancyResultItems);

            set.Apply();

            SetBehaviour();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _subscription?.Dispose();
                _subscription = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnDestroy()
        {
            // Removes the scroll effect that SetBehaviour attached to _scrollView before the
            // activity is torn down.
            _header?.RemoveScrollEffectToHeaderContent(true);
            base.OnDestroy();
        }

        /// <summary>
        /// Does a full rebuild rather than a diff: every child view and holder is removed, then
        /// each section is recreated at its own index, so three sections give holders 0, 1 and 2 in
        /// both list and container order.
        /// </summary>
        private void NotifyDataSetChanged()
        {
            ClearViewHolders();

            if (PersonalizedVacancyResultItems != null)
            {
                for (var index = 0; index < PersonalizedVacancyResultItems.Count(); index++)
                {
                    CreateViewHolderForItemAtIndex(PersonalizedVacancyResultItems[index], index);
                }
            }
        }

        private void ClearViewHolders()
        {
            var count = _personalizedVacanciesContentContainer.ChildCount;
            // Walks from the last child to the first, so removing a view never shifts the index of
            // a child still to be visited.
            for (int i = count - 1; i >= 0; --i)
            {
                var view = _personalizedVacanciesContentContainer.GetChildAt(i);
                _personalizedVacanciesContentContainer.RemoveView(view);
            }
            _viewHolders?.Clear();
        }

        private void CreateViewHolderForItemAtIndex(PersonalizedVacancySection item, int index)
        {
            var itemView = this.BindingInflate(Resource.Layout.vacancies_personalized_details_view, null);
            
            var vacancyViewHolder = new VacanciesPersonalizedViewHolder(itemView, BindingContext as IMvxAndroidBindingContext, ViewModel.VacancyItemClickCommand, ViewModel.PersonalizedVacancySavedCommand, ViewModel.ViewAllSavedVacanciesCommand, ViewModel.VacancyItemsViewedCommand)
                {PersonalizedVacancyResult = item};
            // Insert throws if the index exceeds the list's current count; during
            // NotifyDataSetChanged the index equals the count after the clear, so this appends.
            _viewHolders.Insert(index, vacancyViewHolder);
            //Needs to add the view or the bindings will not work
            TransitionManager.BeginDelayedTransition(_personalizedVacanciesContentContainer);
            _personalizedVacanciesContentContainer.AddView(itemView, index);
        }

        private void SetBehaviour()
        {
            _header.AddScrollEffectToHeaderContent(_scrollView, false);
        }
    }
}
