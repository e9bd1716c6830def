using Android.Content;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Common.Utils
{
    /// <summary>
    /// Converts between dp and pixels with the display density of the given context.
    /// </summary>
    public static class DimensionUtils
    {
        public static float PxFromDp(Context context, float dp) => context.DpToPixels(dp);

        public static float DpFromPx(Context context, float px) => context.PixelsToDp(px);
    }
}
