using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar
{
    /// <summary>
    /// Host of the OTP sign tabs (view pager Resource.Id.pager); the tabs reach its header and
    /// blocking loader.
    /// </summary>
    [Activity(Label = "OTPTabBarActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OTPTabBarActivity : BaseTabBarActivity<OTPTabBarViewModel>
    {
        private Header _header;
        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;

        public void AddScrollEffectToHeaderContent(object listView)
        {
            _header?.AddScrollEffectToHeaderContent(listView);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.otp_tab_bar_activity);
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.pager);
            _header = FindViewById<Header>(Resource.Id.otp_tab_bar_activity_header);
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            BindingContext.CreateBindingSet<OTPTabBarActivity, OTPTabBarViewModel>()
                .Bind(_header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor)
                .Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.CloseCommand)
                .Bind(_header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu)
            .Apply();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _header?.RemoveScrollEffectToHeaderContent();
        }
    }
}
