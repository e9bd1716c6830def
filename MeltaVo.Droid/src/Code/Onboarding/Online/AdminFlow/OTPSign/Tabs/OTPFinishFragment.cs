/*
 * Shows the final tab of the OTP signing pager and mirrors two busy states of its view model onto
 * the host activity's blocking loader. OnCreateView inflates the layout and binds
 * InitializeTask.IsNotCompleted and ShowBlockingLoader to the two public properties. Their setters
 * forward each change to OTPTabBarActivity.BlockingLoaderPresenter, each under its own key.
 * SetMenuVisibility attaches the header scroll effect when this tab becomes the visible page.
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
    [MvxViewPagerFragmentPresentationAttribute(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(OTPTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.OTPFinishFragment")]
    public class OTPFinishFragment : BaseTabFragment<OTPFinishSubViewModel>
    {
        private View _rootView;

        /// <summary>
        /// Set only through the binding. The setter forwards each change to the loader presenter
        /// under a key distinct from the one ShowBlockingLoader uses.
        /// </summary>
        private bool _initializeTaskNotCompleted;

        public bool InitializeTaskNotCompleted
        {
            get => _initializeTaskNotCompleted;
            set
            {
                _initializeTaskNotCompleted = value;
                // The ?. operators skip the request when the fragment has no OTPTabBarActivity
                // host or the presenter is not created yet, but the field still keeps the new
                // value.
                GetTabBarActivity()?.BlockingLoaderPresenter?.Request(
                    _initializeTaskNotCompleted,
                    "OTPFinishSubViewModelInitializeTaskNotCompleted");
            }
        }

        private bool _showBlockingLoader;

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value;
                GetTabBarActivity()?.BlockingLoaderPresenter?.Request(
                    _showBlockingLoader,
                    "OTPFinishSubViewModelShowBlockingLoader");
            }
        }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            // Inflated without a parent and kept in _rootView so that SetScroll can later hand
            // this view to the activity.
            _rootView = this.BindingInflate(Resource.Layout.OTPFinishFragment, null);
            SetDataBinding();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<OTPFinishFragment, OTPFinishSubViewModel>();

            set.Bind(this)
                .For(v => v.InitializeTaskNotCompleted)
                .To(vm => vm.InitializeTask.IsNotCompleted);
            set.Bind(this)
                .For(p => p.ShowBlockingLoader)
                .To(vm => vm.ShowBlockingLoader);
            set.Apply();
        }

        private void SetScroll()
        {
            // Only the tab the pager marks as visible gets the scroll effect, so the header
            // follows whichever page is currently shown.
            if (!IsMenuVisible)
            {
                return;
            }

            var tabBarActivity = GetTabBarActivity();
            tabBarActivity?.AddScrollEffectToHeaderContent(_rootView);
        }

        private OTPTabBarActivity GetTabBarActivity() => Activity as OTPTabBarActivity;
    }
}
