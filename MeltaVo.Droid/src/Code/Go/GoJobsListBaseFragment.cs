/*
 * Shared base for the Go job tab fragments shown in the GoTabBarFragment view pager. OnCreateView
 * inflates the common list layout and attaches a GoJobsAdapter with pull-to-refresh on and
 * load-more off. It then builds an empty view whose description is bound to the view model, calls
 * the subclass's SetDataBinding, and hands the view model an action that scrolls the list to the
 * top. The adapter is detached again when the view or the fragment is destroyed.
 */
using System;
using System.ComponentModel.Design.Serialization;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Time.Format;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Droid.Code.Common.TabBar;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Go
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.GoTabBarFragment_ViewPager, FragmentHostViewType = typeof(GoTabBarFragment))]
    public abstract class GoJobsListBaseFragment<T> :
        BaseTabFragment<T>
        where T : BaseGoTabSubViewModel
    {
        protected ListView _listView;
        protected ListViewRefreshLayout _refreshLayout;
        protected View _rootView;
        protected EmptyView _emptyView;
        protected GoJobsAdapter _adapter;

        /// <summary>
        /// Runs inside OnCreateView after the list, adapter and empty view exist, so
        /// implementations may bind any of them.
        /// </summary>
        protected abstract void SetDataBinding();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Makes sure a binding context exists before BindingInflate and the binding sets below
            // use it.
            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(Resource.Layout.fragment_go_jobs_base, null);
            _listView = _rootView.FindViewById<ListView>(Resource.Id.goJobsFragmentListView);
            _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.goJobsFragmentListViewRefreshLayout);

            _adapter = new GoJobsAdapter(BindingContext as IMvxAndroidBindingContext);
            _listView.Adapter = _adapter;
            _listView.SetRefreshLayout(_refreshLayout);
            _listView.EnablePullToRefresh = true;
            _listView.EnableLoadMore = false;

            _emptyView = CreateEmptyView();

            // Typed on BaseGoTabSubViewModel rather than T, so this one binding works for every
            // subclass.
            var emptyViewBindingSet = this.CreateBindingSet<GoJobsListBaseFragment<T>, BaseGoTabSubViewModel>();
            emptyViewBindingSet.Bind(_emptyView).For(p => p.DescriptionText).To(vm => vm.EmptyViewMessageText);
            emptyViewBindingSet.Apply();

            SetDataBinding();
            // Assigned after the subclass bindings have been applied to the empty view.
            _listView.EmptyView = _emptyView;

            if (ViewModel is not null)
            {
                // Lets the view model scroll this list. If ViewModel is null at this point, no
                // action is set.
                ViewModel.ActionScrollToTop = new Action(ScrollListViewToTop);
            }

            return _rootView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            if (_listView is not null)
            {
                // Clears the list's reference to the adapter when the view is torn down. It is
                // cleared again in OnDestroy, and the null check guards against the view never
                // having been created.
                _listView.Adapter = null;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_listView is not null)
            {
                _listView.Adapter = null;
            }
        }

        private EmptyView CreateEmptyView()
        {
            // Reads ViewModel.EmptyViewImageResource directly, so ViewModel must already be set
            // when OnCreateView runs. The button stays hidden here.
            EmptyView emptyView = new(Context)
            {
                ImageResource = ViewModel.EmptyViewImageResource,
                IsButtonHidden = true
            };

            return emptyView;
        }

        private void ScrollListViewToTop()
        {
            // The null-conditional call means a scroll request that arrives before the view exists
            // does nothing.
            _listView?.ScrollToTop();
        }
    }
}
