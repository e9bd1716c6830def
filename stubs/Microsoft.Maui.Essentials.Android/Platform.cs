// Stands in for the Android part of Microsoft.Maui.Essentials (Microsoft.Maui.ApplicationModel.Platform): the current
// activity comes from the Plugin.CurrentActivity stand-in (the Android stand-in's lifecycle), Init hooks the
// MainThread stand-in to the Android stand-in's main looper, and the intent of a tapped shortcut (app action) that
// starts or resumes an activity is handed to AppActions.
using Android.App;
using Android.Content.PM;
using Android.OS;
using Plugin.CurrentActivity;

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        public static Activity CurrentActivity => CrossCurrentActivity.Current.Activity;

        public static void Init(Activity activity, Bundle bundle)
        {
            CrossCurrentActivity.Current.Init(activity, bundle);
            HookMainThread();
        }

        /// <summary>What the intent of a tapped shortcut carries.</summary>
        public static class Intent
        {
            public const string ActionAppAction = "ACTION_XE_APP_ACTION";
            internal const string ExtraAppActionId = "EXTRA_XE_APP_ACTION_ID";
            internal const string ExtraAppActionTitle = "EXTRA_XE_APP_ACTION_TITLE";
            internal const string ExtraAppActionSubtitle = "EXTRA_XE_APP_ACTION_SUBTITLE";
            internal const string ExtraAppActionIcon = "EXTRA_XE_APP_ACTION_ICON";
        }

        public static void OnResume(Activity activity = null)
        {
            if (activity == null) return;
            CrossCurrentActivity.Current.Activity = activity;
            OnNewIntent(activity.Intent);
        }

        /// <summary>Hands a shortcut's intent to AppActions.OnAppAction, once (its action is cleared after).</summary>
        public static void OnNewIntent(Android.Content.Intent intent)
        {
            var id = intent?.Action == Intent.ActionAppAction ? intent.GetStringExtra(Intent.ExtraAppActionId) : null;
            if (string.IsNullOrEmpty(id)) return;
            intent.SetAction(null);
            AppActions.InvokeOnAppAction(CurrentActivity, new AppAction(id, intent.GetStringExtra(Intent.ExtraAppActionTitle) ?? string.Empty,
                intent.GetStringExtra(Intent.ExtraAppActionSubtitle), intent.GetStringExtra(Intent.ExtraAppActionIcon)));
        }

        /// <summary>Permission requests are all granted here, so there is no pending request to complete.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        private static void HookMainThread()
        {
            if (MainThread.Dispatcher != null) return;
            MainThread.IsMainThreadCheck = () => Looper.IsMainThread;
            MainThread.Dispatcher = action => new Handler(Looper.MainLooper).Post(action);
        }
    }
}
