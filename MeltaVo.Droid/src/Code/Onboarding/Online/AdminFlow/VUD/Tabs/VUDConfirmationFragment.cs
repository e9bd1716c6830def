/*
 * Shows the confirmation page as one tab of the pager in the activity for VUDTabBarViewModel. It
 * inflates vud_confirmation_page through MvvmCross so that the layout's bindings attach to
 * VUDConfirmationSubViewModel.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.adminflow.vud.tabs.VUDConfirmationFragment")]
    [MvxViewPagerFragmentPresentation(ActivityHostViewModelType = typeof(VUDTabBarViewModel), ViewPagerResourceId = Resource.Id.viewPager)]
    public class VUDConfirmationFragment : BaseTabFragment<VUDConfirmationSubViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            // BindingInflate needs the binding context ensured on the line above. With no parent
            // given, the layout inflates unattached, and the fragment manager then adds the
            // returned view to the container.
            _rootView = this.BindingInflate(Resource.Layout.vud_confirmation_page, null);
            return _rootView;
        }
    }
}
