/*
 * Shows the SMS introduction tab of the OTP signing pager, with no bindings of its own beyond the
 * view model context. It inflates its layout and links it to the host activity's header scroll
 * effect. This happens at creation and again whenever the pager marks the tab as visible.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs
{
    [MvxViewPagerFragmentPresentationAttribute(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(OTPTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.SmsIntroductionFragment")]
    public class SmsIntroductionFragment : BaseTabFragment<SmsIntroductionSubViewModel>
    {
        private View _rootView;

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.SmsIntroductionScreen, null);
            // Called here as well as from SetMenuVisibility, because the tab may already be
            // visible when its view is created and would otherwise miss the scroll effect.
            SetScroll();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        private void SetScroll()
        {
            if (!IsMenuVisible)
            {
                return;
            }

            var tabBarActivity = GetTabBarActivity();
            tabBarActivity?.AddScrollEffectToHeaderContent(_rootView);
        }

        /// <summary>
        /// Null when the host is not an OTPTabBarActivity or the fragment is detached, and callers
        /// then skip the scroll setup.
        /// </summary>
        private OTPTabBarActivity GetTabBarActivity() => Activity as OTPTabBarActivity;
    }
}
