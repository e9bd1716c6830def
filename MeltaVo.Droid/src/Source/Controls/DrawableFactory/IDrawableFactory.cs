/*
 * Contract for building drawables for primary, secondary and tertiary buttons in normal, pressed
 * and disabled states, plus edit-text, filled and spinner backgrounds.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace MeltaVo.Droid.Source.Controls.DrawableFactory
{
    public interface IDrawableFactory
    {
        /// <summary>
        /// Most methods take a fill colour and a corner radius; some also accept an optional border
        /// colour and width.
        /// </summary>
        Drawable GetPrimaryNormalDrawable(Color fillColor, int cornerRadius);
        Drawable GetPrimaryPressedDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);
        Drawable GetPrimaryDisabledDrawable(Color fillColor, int cornerRadius);
        Drawable GetSecondaryNormalDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);
        Drawable GetSecondaryPressedDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);
        Drawable GetSecondaryDisabledDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);
        /// <summary>
        /// Tertiary normal and disabled drawables take no arguments at all.
        /// </summary>
        Drawable GetTertiaryNormalDrawable();
        Drawable GetTertiaryPressedDrawable(Color fillColor, int cornerRadius);
        Drawable GetTertiaryDisabledDrawable();
        
        Drawable GetEditTextNormalDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);
        Drawable GetEditTextDisabledDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);

        Drawable GetFilledBackgroundWithCornerRadius(Color fillColor, int cornerRadius);
        
        Drawable GetSpinnerBackgroundDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);

        Drawable GetSpinnerDropdownBackgroundDrawable(Color fillColor, int cornerRadius, Color? borderColor = null, int borderWidth = -1);

        /// <summary>
        /// Unlike the others, this wraps an existing icon and sizes it with the given resources.
        /// </summary>
        Drawable GetSpinnerItemDrawable(Drawable icon, Resources res, int iconSize, Color? iconColor = null, int iconPadding = 0);

        /// <summary>
        /// The only member that takes a CornerRadiusPostion value.
        /// </summary>
        Drawable GetSpinnerDropdownItemDrawable(Color fillColor, int cornerRadius, CornerRadiusPostion position, int borderWidth = 0);
    }

    public enum CornerRadiusPostion
    {
        None,
        Bottom,
        Top
    }
}
