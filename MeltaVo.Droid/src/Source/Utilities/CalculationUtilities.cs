/*
 * Small numeric helpers that convert between pixel and density units using the context's display
 * density, and compare doubles within a tolerance.
 */
using Android.Content;
using Android.Util;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class CalculationUtilities
    {
        public static int PixelsToDPI(Context context, int pixels)
        {
            float scale = context.Resources.DisplayMetrics.Density;
            // Multiplies by density and adds 0.5 before truncating, so 11 at density 1.5 gives
            // 16.5 + 0.5 = 17.
            return (int)(pixels * scale + 0.5f);
        }

        public static float DPIToPixels(this Context context, float dp)
        {
            return dp * context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// True when the two values differ by less than epsilon.
        /// </summary>
        public static bool FloatingPointComparison(this double value, double other, double epsilon)
        {
            // A difference exactly equal to epsilon yields false. For example, 1.0 against 1.05
            // with epsilon 0.1 gives true.
            return Math.Abs(value - other) < epsilon;
        }
    }
}
