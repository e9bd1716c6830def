// Stands in for the Android part of Microsoft.Maui.Essentials (Microsoft.Maui.ApplicationModel.Platform): the current
// activity comes from the Plugin.CurrentActivity stand-in (the Android stand-in's lifecycle), and Init hooks the
// MainThread stand-in to the Android stand-in's main looper.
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

        public static void OnResume(Activity activity = null)
        {
            if (activity != null) CrossCurrentActivity.Current.Activity = activity;
        }

        /// <summary>Only app links and app actions come in through a new intent; neither is handed on here.</summary>
        public static void OnNewIntent(Android.Content.Intent intent) { }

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
