/*
 * Shows the user's job applications as a pull-to-refresh list inside the vacancies tab pager, with
 * an empty view shown when the list has no rows. The layout is inflated with bindings, and the
 * list is joined to its refresh layout. The list gets an adapter carrying the view model's
 * row-click and motivation commands. The empty view's button command, description and button text
 * are then bound to the view model. The adapter is detached from the list when the view or the
 * fragment is destroyed.
 */
namespace MeltaVo.Droid.Code.Vacancies.VacanciesMyApplications
{
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Binding.Extensions;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using MvvmCross.Platforms.Android.Views.Fragments;
    using MileFen.Core.Definitions.Molecules.Buttons;
    using MileFen.Droid.Source.Molecules.EmptyViews;
    using MileFen.Droid.Source.Molecules.ListViews;
    using MeltaVo.Core.Code.Common.TabBar;
    using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
    using MeltaVo.Droid.Code.Common.TabBar;
    using MeltaVo.Droid.Code.Vacancies.VacanciesMyApplications;

    using Resource = global::MeltaVo.Droid.Resource;
    [Register("meltavo.droid.code.vacancies.VacanciesMyApplicationsFragment")]
    [MvxViewPagerFragmentPresentation(FragmentHostViewType = typeof(VacanciesTabBarFragment), ViewPagerResourceId = Resource.Id.viewPager)]
    public class VacanciesMyApplicationsFragment : BaseTabFragment<VacanciesMyApplicationsSubViewModel>
    {
        private ListView _listView;
        private MileFen.Droid.Source.Molecules.EmptyViews.EmptyView _emptyView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();
            // A non-null saved state means the fragment is being recreated. The |= keeps the flag
            // true once it has been set, so a later fresh creation never clears it.
            ViewModel.ReloadedFromBundle |= savedInstanceState != null;

            // The layout is inflated with a null root, so the returned view is the layout's own
            // root.
            var view = this.BindingInflate(Resource.Layout.fragment_vacancies_my_applications, null);

            _listView = view.FindViewById<ListView>(Resource.Id.list_view);
            var refreshLayout = view.FindViewById<ListViewRefreshLayout>(Resource.Id.list_view_refresh_layout);
            _listView.SetRefreshLayout(refreshLayout);
            _listView.EnablePullToRefresh = true;
            // The as-cast passes null to the adapter if the binding context is not an
            // IMvxAndroidBindingContext.
            _listView.Adapter = new VacanciesMyApplicationsAdapter(BindingContext as IMvxAndroidBindingContext, ViewModel.JobApplicationClickCommand, ViewModel.ViewMotivationCommand);

            // The empty view must exist before SetDataBinding, because the bindings target it and
            // its text button.
            _emptyView = CreateEmptyView();
            _listView.EmptyView = _emptyView;
            SetDataBinding();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // This is null when OnCreateView never ran, so the check avoids a null dereference.
            if (_listView != null)
            {
                _listView.Adapter = null;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The adapter is cleared again here. This covers a fragment destroyed without
            // OnDestroyView having cleared it, and it is harmless when it is already null.
            if (_listView != null)
            {
                _listView.Adapter = null;
            }
        }
        private MileFen.Droid.Source.Molecules.EmptyViews.EmptyView CreateEmptyView()
        {
            // The image is given by resource name, not by resource id.
            var emptyView = new MileFen.Droid.Source.Molecules.EmptyViews.EmptyView(this.Context)
            {
                ImageResource = "empty_job_list"
            };
            return emptyView;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<VacanciesMyApplicationsFragment, VacanciesMyApplicationsSubViewModel>();
            bindingSet.Bind(_emptyView.TextButton).For(v => v.ClickCommand)
                .To(vm => vm.EmptyViewClickedCommand);
            bindingSet.Bind(_emptyView).For(p => p.DescriptionText)
                .To(vm => vm.EmptyViewMessageText);
            bindingSet.Bind(_emptyView).For(p => p.ButtonText)
                .To(vm => vm.EmptyViewButtonText);

            // None of the bindings above take effect until Apply runs.
            bindingSet.Apply();
        }
    }
}
