/*
 * Base for single-screen modal activities with the Modal theme. Before base.OnCreate it requests
 * portrait on every API level except O, then slides the page up and fills the window; Finish
 * slides it back out. OnStart and OnResume each set the notification-alert and action-message
 * listener flags before calling the base method.
 */
using Android.App;
using Android.OS;
using MeltaVo.Core.Code.Common;

namespace MeltaVo.Droid.Code.Common.Modals
{
    [Activity(Theme = "@style/Theme.Modal")]
    public abstract class BaseSinglePageModalActivity<TViewModel> : BaseActivity<TViewModel> where TViewModel : BaseViewModel
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Detecting orientation changes in Activity on Android
            // https://stackoverflow.com/a/48531540 / https://github.com/MvvmCross/MvvmCross/issues/2507 / 
            // Orientation "fix" on release build, Android O classes hierarchy differs from other Android versions - > in debug no exception but in release... .
            if (Build.VERSION.SdkInt != BuildVersionCodes.O)
            {
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }

            base.OnCreate(bundle);
            OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_in_up, MileFen.Droid.Resource.Animation.slide_out_up);
            // -1 is MATCH_PARENT for width and height, so the modal fills the screen.
            Window.SetLayout(-1, -1);
        }

        protected override void OnStart()
        {
            _notificationAlertBroadcastListenerRegistered = true;
            ActionMessageBroadcastListenerRegistered = true;
            base.OnStart();
        }

        protected override void OnResume()
        {
            _notificationAlertBroadcastListenerRegistered = true;
            ActionMessageBroadcastListenerRegistered = true;
            base.OnResume();
        }

        public override void Finish()
        {
            // The exit animation is set right after base.Finish, since OverridePendingTransition
            // applies to the transition that Finish has just started.
            base.Finish();
            OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_out_up, MileFen.Droid.Resource.Animation.slide_in_reverse_up);
        }
    }
}
