/*
 * Declares how button backgrounds and rounded rectangle drawables are built from a context and
 * resource ids; a style id of 0 asks the implementation for its default style.
 */
using Android.Content;
using Android.Graphics.Drawables;

namespace MeltaVo.Droid.Source.Factories.DrawableFactory
{
    public interface IDrawableFactory
    {
        Drawable GetPrimaryButtonBackground(Context context, int styleID = 0);

        Drawable GetSecondaryButtonBackground(Context context, int styleID = 0);

        Drawable GetRoundedBorderRectDrawable(Context context, int fillColorResourceInt, int borderColorResourceInt, int cornerRadiusResourceInt, int strokeWidthResourceInt);

        Drawable GetRoundedRectDrawable(Context context, int colorResourceInt, int cornerRadiusResourceInt);
    }
}
