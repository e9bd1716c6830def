/*
 * Gets an activity's window decor view as a requested View subtype, returning null when the
 * activity, window or decor view is missing or the cast fails.
 */
using Android.App;
using Android.Views;
using MvvmCross;

namespace MeltaVo.Droid.Source.Extensions
{
    public static class ActivityExtensions
    {
        public static bool ExpectNativeDialog = false;

        public static T GetDecorView<T>(this Activity activity) where T : View
        {
            if (activity == null || activity.Window == null || activity.Window.DecorView == null)
            {
                return null;
            }

            return activity.Window.DecorView as T;
        }
    }
}
