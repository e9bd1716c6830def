/*
 * Shows the phone number tab from sms_provide_page and links it to the host OTPTabBarActivity in
 * two ways. The view model's ShowBlockingLoader is forwarded to the host's shared blocking loader,
 * and the root view is handed to the header's scroll effect. SetScroll runs after inflation and on
 * each menu visibility change, and it only acts while the fragment's menu is visible, so the
 * visible tab is the one that registers its view.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs
{
    /// <summary>
    /// Phone number page of the SMS code signing step: keep the known number or type another one;
    /// shown in the pager inside the host for OTPTabBarViewModel.
    /// </summary>
    [MvxViewPagerFragmentPresentationAttribute(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(OTPTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.SmsProvideFragment")]
    public class SmsProvideFragment : BaseTabFragment<SmsProvideSubViewModel>
    {
        private View _rootView;
        private bool _showBlockingLoader;

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value;
                // The key SmsProvideSubViewModelShowBlockingLoader identifies this tab's request;
                // outside an OTPTabBarActivity, nothing is requested.
                GetTabBarActivity()?.BlockingLoaderPresenter?.Request(
                    _showBlockingLoader,
                    "SmsProvideSubViewModelShowBlockingLoader");
            }
        }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.sms_provide_page, null);
            this.CreateBindingSet<SmsProvideFragment, SmsProvideSubViewModel>()
                .Bind(this).For(v => v.ShowBlockingLoader).To(vm => vm.ShowBlockingLoader)
                .Apply();
            // Covers a tab that is already visible when its view is created.
            SetScroll();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            // A tab that becomes visible later registers its view here.
            SetScroll();
        }

        private void SetScroll()
        {
            if (!IsMenuVisible)
            {
                return;
            }

            GetTabBarActivity()?.AddScrollEffectToHeaderContent(_rootView);
        }

        /// <summary>
        /// Null when the fragment is detached or hosted elsewhere; every caller handles this with
        /// ?.
        /// </summary>
        private OTPTabBarActivity GetTabBarActivity() => Activity as OTPTabBarActivity;
    }
}
