/*
 * Shows personalized vacancy sections in a scroll view, building one view holder per section by
 * hand instead of through a list adapter. The view model's section collection is bound to
 * PersonalizedVacancyResultItems. Assigning it rebuilds every section view in the content
 * container, and a weak subscription forwards later collection changes to the view helper. That
 * helper shares the _viewHolders list and calls back into this fragment's create and rebuild
 * methods. An empty view stays in the container and is sized to the root height while the view
 * model enables it. View holder states are saved as a parcelable list and restored by index.
 */
namespace MeltaVo.Droid.Code.Vacancies.VacanciesPersonalized
{
    using System;
    using System.Collections.Generic;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using AndroidX.Transitions;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using MvvmCross.Platforms.Android.Views.Fragments;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using MvvmCross.WeakSubscription;
    using MileFen.Core.Definitions.Molecules.Buttons;
    using MileFen.Droid.Source.Molecules.Containers;
    using MileFen.Droid.Source.Molecules.EmptyViews;
    using MileFen.Droid.Source.Molecules.ListViews;
    using MeltaVo.Core.Code.Common.TabBar;
    using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
    using MeltaVo.Core.Model.Vacancies;
    using MeltaVo.Core.Utils;
    using MeltaVo.Droid.Code.Common.TabBar;
    using MeltaVo.Droid.Code.Vacancies.Common;
    using static global::Android.Views.View;

    using Resource = global::MeltaVo.Droid.Resource;
    using View = global::Android.Views.View;

    [Register("meltavo.droid.code.vacancies.vacanciespersonalized.VacanciesPersonalizedFragment")]
    [MvxViewPagerFragmentPresentation(FragmentHostViewType = typeof(VacanciesTabBarFragment), ViewPagerResourceId = Resource.Id.viewPager)]
    public class VacanciesPersonalizedFragment : BaseTabFragment<VacanciesPersonalizedSubViewModel>
    {
        private const string VIEWHOLDER_STATES_BUNDLE_KEY = "VIEWHOLDER_STATES_ARRAY";

        /// <summary>
        /// Kept in the same order as the section views in the container. The same instance is
        /// passed to the view helper, so it must never be replaced, only cleared and refilled.
        /// </summary>
        private readonly List<VacanciesPersonalizedViewHolder> _viewHolders = new List<VacanciesPersonalizedViewHolder>();

        private ScrollView? _scrollView;
        private Container? _contentContainer;
        private EmptyView? _emptyView;
        private IDisposable? _subscription;
        /// <summary>
        /// Set in OnCreate, before a view model is available, and passed on once in OnViewModelSet.
        /// </summary>
        private bool _reloadFromBundle;
        /// <summary>
        /// Created only on the first OnCreateView and kept for later views of this fragment.
        /// </summary>
        private VacanciesPersonalizedViewHelper _vacanciesPersonalizedViewHelper;
        private bool _emptyViewVisible;
        private MvxObservableCollection<PersonalizedVacancySection>? _personalizedVacancyResultItems;
        public bool EmptyViewVisible
        {
            get => _emptyViewVisible;
            set
            {
                _emptyViewVisible = value;
                // The root view's height is used so the empty view fills the visible area. While
                // View is null, the view is hidden even for true, and OnRootViewLayoutChanged
                // makes it visible on a later layout pass.
                if (_emptyViewVisible && View != null) {
                    _emptyView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, View.Height);
                    _emptyView.IsHidden = false;
                } else
                {
                    _emptyView.IsHidden = true;
                }
            }
        }
        public MvxObservableCollection<PersonalizedVacancySection>? PersonalizedVacancyResultItems
        {
            get => _personalizedVacancyResultItems;
            set
            {
                // Assigning the same instance again keeps the subscription and only rebuilds the
                // sections, so a recreated view shows them in its new container.
                if (value == _personalizedVacancyResultItems)
                {
                    NotifyDataSetChanged();
                    return;
                }
                // Changes from the previous collection must no longer reach the helper, so its
                // subscription is dropped before switching.
                _subscription?.Dispose();
                _subscription = null;
                _personalizedVacancyResultItems = value;
                // The helper is created before SetDataBinding in OnCreateView, so the bound
                // collection normally arrives once the helper exists. Without the helper, no
                // subscription is made.
                if (value != null && _vacanciesPersonalizedViewHelper != null)
                {
                    _subscription = value.WeakSubscribe(_vacanciesPersonalizedViewHelper.OnItemsSourceCollectionChanged);
                }
                // Sections are rebuilt even for null, which leaves only the empty view in the
                // container.
                NotifyDataSetChanged();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // ViewModel may not be set yet at this point, so only a flag is stored here.
            if (savedInstanceState != null)
            {
                _reloadFromBundle = true;
            }
            base.OnCreate(savedInstanceState);
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            View? view = this.BindingInflate(Resource.Layout.fragment_vacancies_personalized, null);
            _contentContainer = view.FindViewById<Container>(Resource.Id.content_container);
            _scrollView = view.FindViewById<ScrollView>(Resource.Id.scroll_view);
            _emptyView = CreateEmptyView();
            // The empty view is added before any section view. Sections are later inserted at
            // indices 0, 1, 2 and so on, so the empty view ends up after them.
            _contentContainer.AddView(_emptyView);
            // Monitor view size changes.
            // This needs to update the size of EmptyView
            view.LayoutChange += OnRootViewLayoutChanged;
            if (_vacanciesPersonalizedViewHelper == null)
            {
                // The fragment's own methods are handed over as callbacks, so the helper can add
                // one section or rebuild them all.
                _vacanciesPersonalizedViewHelper = new VacanciesPersonalizedViewHelper(_scrollView, _contentContainer, _viewHolders,
                    CreateViewHolderForItemAtIndex, NotifyDataSetChanged);
            }
            // Bindings are set last, because they target _emptyView and
            // PersonalizedVacancyResultItems, which need the container and the helper.
            SetDataBinding();

            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // States are collected in _viewHolders order, which is how RestoreViewHolderStates
            // matches them by index.
            var viewHolderStates = new List<IParcelable>();
            foreach (VacanciesPersonalizedViewHolder viewHolder in _viewHolders)
            {
                viewHolderStates.Add(viewHolder.OnSaveInstanceState());
            }
            // The list is written under the fixed key before the base saves its own state.
            outState.PutParcelableArrayList(VIEWHOLDER_STATES_BUNDLE_KEY, viewHolderStates);
            base.OnSaveInstanceState(outState);
        }

        public override void OnViewStateRestored(Bundle? savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            if (savedInstanceState != null)
            {
                // Restoring happens only on recreation, onto whatever holders have been built by
                // this point.
                RestoreViewHolderStates(savedInstanceState);
            }
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();
            if (_reloadFromBundle)
            {
                // The flag is consumed so the view model is marked only once per recreation.
                _reloadFromBundle = false;
                ViewModel.ReloadedFromBundle = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The collection subscription and the root layout handler are released only on an
                // explicit dispose.
                _subscription?.Dispose();
                _subscription = null;
                if (View != null)
                {
                    View.LayoutChange -= OnRootViewLayoutChanged;
                }
            }
            base.Dispose(disposing);
        }

        private void OnRootViewLayoutChanged(object sender, LayoutChangeEventArgs e)
        {
            if (sender is View view && _emptyView != null) {
                // The handler compares old and new heights. For example, top 0 and bottom 800
                // before, then top 0 and bottom 1200 after, counts as a change.
                var viewHeightChanged = e.Bottom - e.Top != e.OldBottom - e.OldTop;
                // The empty view is resized only when it should show and it is either not yet
                // visible or the root height changed. This avoids setting new layout parameters on
                // every layout pass.
                if (_emptyViewVisible && (_emptyView.Visibility != ViewStates.Visible || viewHeightChanged)) {
                    _emptyView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, view.Height);
                    _emptyView.Visibility = ViewStates.Visible;
                }
            }
        }
        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<VacanciesPersonalizedFragment, VacanciesPersonalizedSubViewModel>();
            // This routes the view model's EnableEmptyView through the EmptyViewVisible setter,
            // which sizes and hides the empty view.
            bindingSet.Bind(this).For(p => p.EmptyViewVisible).To(vm => vm.EnableEmptyView);
            bindingSet.Bind(_emptyView.TextButton).For(v => v.ClickCommand)
                .To(vm => vm.EmptyViewClickedCommand);
            bindingSet.Bind(_emptyView).For(p => p.DescriptionText)
                .To(vm => vm.EmptyViewMessageText);
            bindingSet.Bind(_emptyView).For(p => p.ButtonText)
                .To(vm => vm.EmptyViewButtonText);

            // Each assignment from this binding runs the property setter, which rebuilds every
            // section view.
            bindingSet.Bind(this).For(p => p.PersonalizedVacancyResultItems)
                .To(vm => vm.PersonalizedVacancyResultItems);

            bindingSet.Apply();
        }

        #region - ViewHolders
        private void RestoreViewHolderStates(Bundle savedInstanceState)
        {
            var viewHolderStates = savedInstanceState.GetParcelableArrayList(VIEWHOLDER_STATES_BUNDLE_KEY);
            if (viewHolderStates != null)
            {
                // States are restored only for indices present in both lists. For example, 3 saved
                // states and 5 holders restore holders 0 to 2 and leave holders 3 and 4 untouched.
                for (var i = 0; i < _viewHolders.Count; i++)
                {
                    if (i < viewHolderStates.Count)
                    {
                        // The as-cast yields null for an entry that is not IParcelable.
                        _viewHolders[i].OnRestoreInstanceState(viewHolderStates[i] as IParcelable);
                    }
                }
            }
        }

        /// <summary>
        /// Creates view holders for each item and adds it to container
        /// </summary>
        private void NotifyDataSetChanged()
        {
            // Every rebuild drops all holders and their views first, so any state they held is
            // lost unless restored afterwards.
            ClearViewHolders();
            if (PersonalizedVacancyResultItems != null)
            {
                for (var position = 0; position < PersonalizedVacancyResultItems.Count; position++)
                {
                    // Items are added in order, so each section's position equals its index in
                    // both the container and _viewHolders.
                    CreateViewHolderForItemAtIndex(PersonalizedVacancyResultItems[position], position);
                }
            }
        }

        /// <summary>
        /// Removes all views from the container except the EmptyView
        /// </summary>
        private void ClearViewHolders()
        {
            // Children are removed from the last to the first, so each removal does not shift the
            // children still to be visited. The ! assumes the view has been created.
            for (int i = _contentContainer!.ChildCount - 1; i >= 0; i--)
            {
                View view = _contentContainer.GetChildAt(i);
                // The empty view is kept, so it is created only once per view.
                if (view != _emptyView)
                {
                    _contentContainer.RemoveView(view);
                }
            }
            _viewHolders?.Clear();
        }

        /// <summary>
        /// Creates a new view holder for the item and adds it to the container
        /// </summary>
        private void CreateViewHolderForItemAtIndex(PersonalizedVacancySection item, int index)
        {
            // Each section is inflated with the fragment's own binding context and a null root.
            var view = this.BindingInflate(Resource.Layout.adapter_vacancies_personalized_result, null);
            var viewHolder = new VacanciesPersonalizedViewHolder(view, BindingContext as IMvxAndroidBindingContext, ViewModel.VacancyItemClickCommand, ViewModel.VacancySavedCommand, ViewModel.ViewAllSavedVacanciesCommand, ViewModel.VacancyItemsViewedCommand)
                { PersonalizedVacancyResult = item };

            // Inserting at index keeps _viewHolders aligned with the container. The index must not
            // exceed the current count.
            _viewHolders.Insert(index, viewHolder);

            // The transition is started before the view is added, so the insertion into the
            // container is animated.
            TransitionManager.BeginDelayedTransition(_contentContainer);
            // Because the empty view is also a child, index counts from the first child. With
            // sections already at 0 and 1, index 2 lands just before the empty view.
            _contentContainer.AddView(view, index);
        }

        private EmptyView CreateEmptyView()
        {
            var emptyView = new EmptyView(this.Context)
            {
                ImageResource = "empty_job_list"
            };
            return emptyView;
        }
        #endregion
    }
}
