using Android.Content;
using Android.Graphics.Drawables;

namespace MeltaVo.Droid.Source.Factories.DrawableFactory
{
    /// <summary>
    /// Builds button and rounded rectangle backgrounds from resources.
    /// </summary>
    public interface IDrawableFactory
    {
        Drawable GetPrimaryButtonBackground(Context context, int styleID = 0);

        Drawable GetSecondaryButtonBackground(Context context, int styleID = 0);

        Drawable GetRoundedRectDrawable(Context context, int colorResourceInt, int cornerRadiusResour);
    }
}
