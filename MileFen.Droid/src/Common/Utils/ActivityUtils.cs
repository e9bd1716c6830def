using Android.App;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Common.Utils
{
    /// <summary>
    /// System bar sizes of the current activity, read from the platform's dimension resources
    /// (0 when there is no activity or the platform has no such dimension).
    /// </summary>
    public static class ActivityUtils
    {
        public static float GetStatusBarHeightInDp()
        {
            var activity = OverlayExtensions.CurrentActivity;
            return activity == null ? 0 : activity.PixelsToDp(GetSystemDimensionInPx(activity, "status_bar_height"));
        }

        public static int GetNavigationBarHeightInPx()
        {
            return GetSystemDimensionInPx(OverlayExtensions.CurrentActivity, "navigation_bar_height");
        }

        private static int GetSystemDimensionInPx(Activity activity, string name)
        {
            if (activity == null) return 0;
            var id = activity.Resources.GetIdentifier(name, "dimen", "android");
            return id > 0 ? activity.Resources.GetDimensionPixelSize(id) : 0;
        }
    }
}
