/*
 * Returns the current metrics of an activity's default display, filled into a new DisplayMetrics
 * instance through the activity's window manager.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class DisplayUtilities
    {
        #region Public static methods

        public static DisplayMetrics GetWindowMetrics(Activity activity)
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            return displayMetrics;
        }

        #endregion
    }
}
