/*
 * Blends two colors for a position offset, for example while paging. An offset of 0 gives
 * startColor, 1 gives endColor, and values in between mix every ARGB channel through
 * ArgbEvaluator.
 */
using Android.Animation;
using Android.Graphics;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class BackgroundTransitionUtilities
    {
        public static Color SetColorTransitioning(float positionOffset, Color startColor, Color endColor)
        {
            var argbEvaluator = new ArgbEvaluator();
            int interpolatedColor = (int)argbEvaluator.Evaluate(positionOffset, (int)startColor, (int)endColor);

            return new Color(interpolatedColor);
        }
    }
}
