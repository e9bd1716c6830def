/*
 * Helpers used by the controls: dp and pixel conversion with the context's display metrics,
 * System.Drawing to Android colour conversion, visibility toggling, a view's screen rectangle in
 * dp, and detaching a view from its parent. The rectangle helper goes through PixelsToDp and
 * shares its density fallback.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace MileFen.Droid.Source.Extentions
{
    /// <summary>
    /// Small helpers shared by the controls: dp conversion, colour conversion and visibility.
    /// </summary>
    public static class ViewExtensions
    {
        public static float DpToPixels(this Context context, float dp)
        {
            // Dip values scale by display density, e.g. 16 dp at density 2.0 gives 32 px.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, context?.Resources.DisplayMetrics);
        }

        public static float DPIToPixels(this Context context, float dp) => DpToPixels(context, dp);

        public static float PixelsToDp(this Context context, float pixels)
        {
            var density = context?.Resources.DisplayMetrics.Density ?? 1f;
            // Without a context density is 1, and a zero density also returns the input unchanged;
            // 30 px at density 3 gives 10 dp.
            return density == 0 ? pixels : pixels / density;
        }

        public static Android.Graphics.Color ToAndroidColor(this System.Drawing.Color color)
        {
            return new Android.Graphics.Color(color.ToArgb());
        }

        public static void SetHidden(this View view, bool hidden)
        {
            // Gone rather than Invisible, so a hidden view takes no layout space.
            if (view != null) view.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The view's position on the screen and its size, in dp.
        /// </summary>
        public static System.Drawing.Rectangle ToRectangleWithAbsolutePositionInPage(this View view)
        {
            if (view == null) return System.Drawing.Rectangle.Empty;
            var location = new int[2];
            view.GetLocationOnScreen(location);
            var context = view.Context;
            // The int casts truncate to whole dp, e.g. 45 px at density 2 becomes 22.
            return new System.Drawing.Rectangle((int)context.PixelsToDp(location[0]), (int)context.PixelsToDp(location[1]),
                (int)context.PixelsToDp(view.Width), (int)context.PixelsToDp(view.Height));
        }

        public static void RemoveViewFromParent(this View view)
        {
            (view?.Parent as ViewGroup)?.RemoveView(view);
        }
    }
}
