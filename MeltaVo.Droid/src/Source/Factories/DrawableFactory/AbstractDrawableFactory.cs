/*
 * Builds `GradientDrawable` backgrounds from Android colour and dimension resource ids for
 * button-style views. The two public builders resolve colours through `ContextCompat` and
 * dimensions as pixel sizes, then pass the raw values to protected helpers that set fill, corner
 * radius and, for the bordered variant, a stroke. Subclasses supply the primary and secondary
 * button backgrounds and can use the protected inset wrapper and the theme lookups that return
 * default button style ids. The shown builders keep no state between calls and create a new
 * drawable on each call.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.Core.Content;

namespace MeltaVo.Droid.Source.Factories.DrawableFactory
{
    /// <summary>
    /// Shared drawable helpers; subclasses supply only the primary and secondary button
    /// backgrounds.
    /// </summary>
    public abstract class AbstractDrawableFactory : IDrawableFactory
    {
        public abstract Drawable GetPrimaryButtonBackground(Context context, int styleID);

        public abstract Drawable GetSecondaryButtonBackground(Context context, int styleID);

        /// <summary>
        /// Resolves two colours and two dimensions, then delegates to `GetDrawableWithBorder`.
        /// </summary>
        public Drawable GetRoundedBorderRectDrawable(Context context, int fillColorResourceInt, int borderColorResourceInt, int cornerRadiusResourceInt, int strokeWidthResourceInt)
        {
            var metrics = context.Resources.DisplayMetrics;

            Color fillColor = new Color(0, 0, 0, 0);
            Color borderColor = new Color(0, 0, 0, 0);

            // GetColor returns 0 for fully transparent black, so the fallback is transparent too
            // and a transparent resource stays transparent.
            int bgColor = ContextCompat.GetColor(context, fillColorResourceInt);

            // Unlike the dimension lookups below, the colour lookups are not wrapped in a try, so
            // a missing colour resource throws to the caller.
            if (bgColor != 0)
            {
                fillColor = new Color(bgColor);
            }

            int strokeColor = ContextCompat.GetColor(context, borderColorResourceInt);

            if (strokeColor != 0)
            {
                borderColor = new Color(strokeColor);
            }

            // A missing dimension resource is swallowed and treated as 0 px, giving square corners
            // or no stroke.
            int cornerRadiusResource = 0;
            try
            {
                // `GetDimensionPixelSize` rounds to whole pixels, e.g. 4dp at density 2.625 is
                // 10.5 and becomes 11 px.
                cornerRadiusResource = context.Resources.GetDimensionPixelSize(cornerRadiusResourceInt);
            }
            catch (Resources.NotFoundException exception)
            {
            }

            int strokeWidthResource = 0;
            try
            {
                strokeWidthResource = context.Resources.GetDimensionPixelSize(strokeWidthResourceInt);
            }
            catch (Resources.NotFoundException exception)
            {
            }

            // Argument order follows the helper's parameters: border colour first, then fill,
            // stroke width and radius.
            return GetDrawableWithBorder(borderColor, fillColor, strokeWidthResource, cornerRadiusResource);
        }

        /// <summary>
        /// Same resource handling as the bordered builder, with one colour and no stroke.
        /// </summary>
        public Drawable GetRoundedRectDrawable(Context context, int colorResourceInt, int cornerRadiusResourceInt)
        {
            var metrics = context.Resources.DisplayMetrics;

            Color fillColor = new Color(0, 0, 0, 0);

            int bgColor = ContextCompat.GetColor(context, colorResourceInt);

            if (bgColor != 0)
            {
                fillColor = new Color(bgColor);
            }

            int cornerRadiusResource = 0;
            try
            {
                cornerRadiusResource = context.Resources.GetDimensionPixelSize(cornerRadiusResourceInt);
            }
            catch (Resources.NotFoundException exception)
            {
            }

            // The radius is already a whole pixel count here, so keeping the fraction in the
            // helper changes nothing for this path.
            return GetSolidRectangleDrawable(fillColor, cornerRadiusResource);
        }

        protected InsetDrawable GetInsetDrawable(Context context, GradientDrawable drawable)
        {
            var metrics = context.Resources.DisplayMetrics;

            // Both insets are 0 dp, so the inset drawable currently wraps its content with no
            // margin.
            var insetHorizontal = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 0, metrics);
            var insetVertical = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 0, metrics);

            // Insets are given as left, top, right, bottom.
            var insetDrawable = new InsetDrawable(drawable, insetHorizontal, insetVertical, insetHorizontal, insetVertical);
            return insetDrawable;
        }

        protected GradientDrawable GetDrawableWithBorder(Color strokeColor, Color backgroundColor, float strokeWidth, float cornerRadius)
        {
            var drawable = new GradientDrawable();

            // The radius is cut to whole pixels here, unlike GetSolidRectangleDrawable, which
            // keeps the fraction.
            drawable.SetCornerRadius((int)cornerRadius);
            drawable.SetColor(backgroundColor);
            // The stroke width is truncated like the radius, so 2.9 gives a 2 px stroke and 0
            // gives no visible border.
            drawable.SetStroke((int)strokeWidth, strokeColor);

            return drawable;
        }

        protected GradientDrawable GetSolidRectangleDrawable(Color backgroundColor, float cornerRadius)
        {
            var drawable = new GradientDrawable();

            // The fraction is kept, e.g. a radius of 10.5 stays 10.5.
            drawable.SetCornerRadius(cornerRadius);
            drawable.SetColor(backgroundColor);

            return drawable;
        }

        protected int GetDefaultSecondaryButtonStyle(Context context)
        {
            var value = new TypedValue();
            // Reads the style id from the theme; it is 0 when the attribute is not set.
            context.Theme.ResolveAttribute(Resource.Attribute.SecondaryActionSheetButtonTheme, value, true);

            var defaultStyle = value.ResourceId;
            return defaultStyle;
        }

        protected int GetDefaultPrimaryButtonStyle(Context context)
        {
            var value = new TypedValue();
            // Mirrors `GetDefaultSecondaryButtonStyle`, but reads the primary attribute.
            context.Theme.ResolveAttribute(Resource.Attribute.PrimaryActionSheetButtonTheme, value, true);

            var defaultStyle = value.ResourceId;
            return defaultStyle;
        }
    }
}
