/*
 * Maps each control state of one brand's theme to a background drawable, building a new one on
 * each call that does not return null, from GetSolidDrawable (rounded fill), GetBorderDrawable
 * (rounded fill with outline), GetLineDrawable (fill over an outline, showing only the bottom
 * stroke) or, for dropdown rows, a LayerDrawable with partly rounded corners. Primary states are
 * all plain fills, secondary states are all outlined, and text fields and the closed spinner are
 * underlined while the open dropdown is outlined. Spinner icons go through
 * ConvertDrawableToBitmapDrawable when they are not bitmaps, then are scaled, optionally tinted
 * and inset from the right. The class has no fields, so calls share no state and may come in any
 * order.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls.DrawableFactory
{
    /// <summary>
    /// The other brand's backgrounds: text fields and the closed spinner are underlined instead of
    /// outlined, and all tertiary states have no background.
    /// </summary>
    public class TaldeVexDrawableFactory : IDrawableFactory
    {
        public Drawable GetPrimaryNormalDrawable(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        /// <summary>
        /// The border colour and width are accepted but ignored, so pressed looks like normal
        /// unless the caller passes a different fill colour.
        /// </summary>
        public Drawable GetPrimaryPressedDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        public Drawable GetPrimaryDisabledDrawable(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        public Drawable GetSecondaryNormalDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            // A missing border colour becomes black; when no width is passed, -1 reaches
            // GradientDrawable.SetStroke as given.
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSecondaryPressedDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            // Pressed secondary keeps its outline, so only the colours the caller passes set it
            // apart from normal.
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSecondaryDisabledDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetTertiaryNormalDrawable()
        {
            return null;
        }

        public Drawable GetTertiaryPressedDrawable(Color fillColor, int cornerRadius)
        {
            // Tertiary pressed also returns null here, unlike the other theme, so the arguments
            // are ignored.
            return null;
        }

        public Drawable GetTertiaryDisabledDrawable()
        {
            return null;
        }

        public Drawable GetEditTextNormalDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            // The corner radius is forced to 0 so the underline is a straight edge.
            return GetLineDrawable(fillColor, 0, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetEditTextDisabledDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetLineDrawable(fillColor, 0, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetFilledBackgroundWithCornerRadius(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        public Drawable GetSpinnerBackgroundDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            // The closed spinner shares the text fields' underline, and the caller's corner radius
            // is dropped for a straight edge.
            return GetLineDrawable(fillColor, 0, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSpinnerDropdownBackgroundDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            // The open dropdown list keeps a full outline with the caller's radius, so it is boxed
            // even though the closed spinner is only underlined.
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSpinnerItemDrawable(Drawable icon, Resources res, int iconSize, Color? iconColor = default, int iconPadding = 0)
        {
            // A null icon gives a null drawable instead of a failure further down.
            if (icon == null) return null;

            var bitmapDrawable = icon as BitmapDrawable;

            if (bitmapDrawable == null)
            {
                bitmapDrawable = ConvertDrawableToBitmapDrawable(icon, res);
            }

            // Scaling makes a new bitmap, so the tint below changes only this copy; false turns
            // off bilinear filtering during the resize.
            var scaledBitmapDrawable = new BitmapDrawable(res, Bitmap.CreateScaledBitmap(bitmapDrawable.Bitmap, iconSize, iconSize, false));
            // Pins the icon to the right edge and centres it vertically within the spinner bounds.
            scaledBitmapDrawable.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;

            if (iconColor != null)
            {
                // SrcIn keeps the icon's alpha and paints every visible pixel in iconColor,
                // flattening multicolour icons.
                scaledBitmapDrawable.SetColorFilter(iconColor.Value, PorterDuff.Mode.SrcIn);
            }

            // Pulls the icon left from the right edge by iconPadding pixels; 0 keeps it flush.
            var rightInsetDrawable = new InsetDrawable(scaledBitmapDrawable, 0, 0, iconPadding, 0);
            return rightInsetDrawable;
        }

        public Drawable GetSpinnerDropdownItemDrawable(Color fillColor, int cornerRadius, CornerRadiusPostion position, int borderWidth = 0)
        {
            return GetPartiallyRoundedDrawable(fillColor, cornerRadius, position, borderWidth);
        }

        private Drawable GetPartiallyRoundedDrawable(Color fillColor, int cornerRadius, CornerRadiusPostion position, int borderWidth)
        {
            var shape = new GradientDrawable();
            shape.SetColor(fillColor);
            shape.SetShape(ShapeType.Rectangle);

            var layerDrawable = new LayerDrawable(new Drawable[] { shape });
            // Shrinks the radius so the inset fill follows the inside of the outer outline's
            // curve; e.g. radius 12 with border 2 gives 10.
            cornerRadius = cornerRadius - borderWidth;

            switch (position)
            {
                case CornerRadiusPostion.Top:
                    // SetCornerRadii on the next line replaces this single radius.
                    shape.SetCornerRadius(1);
                    // Radii are x/y pairs ordered top-left, top-right, bottom-right, bottom-left,
                    // so only the two top corners round.
                    shape.SetCornerRadii(new float[] { cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0, 0, 0, 0 });
                    // Insets are left, top, right, bottom: the first row leaves its bottom open to
                    // meet the next row.
                    layerDrawable.SetLayerInset(0, borderWidth, borderWidth, borderWidth, 0);
                    break;
                case CornerRadiusPostion.Bottom:
                    shape.SetCornerRadius(1);
                    shape.SetCornerRadii(new float[] { 0, 0, 0, 0, cornerRadius, cornerRadius, cornerRadius, cornerRadius });
                    // The last row leaves its top open to meet the row above and insets its bottom
                    // so the outer border shows beneath it.
                    layerDrawable.SetLayerInset(0, borderWidth, 0, borderWidth, borderWidth);
                    break;
                case CornerRadiusPostion.None:
                    // Middle rows keep square corners and are inset only at the sides, so the
                    // outer border shows on left and right.
                    layerDrawable.SetLayerInset(0, borderWidth, 0, borderWidth, 0);
                    break;
            }

            return layerDrawable;
        }

        /// <summary>
        /// Draws an underline: a full outlined shape sits below, and the fill is laid over it with
        /// only its bottom inset by borderWidth, so just the bottom stroke shows; e.g. border 2
        /// leaves a 2-pixel line.
        /// </summary>
        private Drawable GetLineDrawable(Color fillColor, int cornerRadius, Color borderColor, int borderWidth)
        {
            var fillCornerDrawer = GetSolidDrawable(fillColor, cornerRadius);
            var borderCornerDrawer = GetBorderDrawable(fillColor, cornerRadius, borderColor, borderWidth);
            // Order matters: layer 0 is drawn first, so the fill at index 1 must come after the
            // border to cover its top and sides.
            var drawablesLayer = new LayerDrawable(new Drawable[] { borderCornerDrawer, fillCornerDrawer });
            drawablesLayer.SetLayerInset(0, 0, 0, 0, 0);
            // For example, a 48-pixel-tall field with border 2 gets a fill covering the top 46
            // pixels, leaving the stroke visible along the bottom 2.
            drawablesLayer.SetLayerInset(1, 0, 0, 0, borderWidth);

            return drawablesLayer;
        }

        private Drawable GetSolidDrawable(Color fillColor, int cornerRadius)
        {
            var drawable = new GradientDrawable();
            drawable.SetCornerRadius(cornerRadius);
            drawable.SetColor(fillColor);

            return drawable;
        }

        private Drawable GetBorderDrawable(Color fillColor, int cornerRadius, Color borderColor, int borderWidth)
        {
            var drawable = new GradientDrawable();
            drawable.SetCornerRadius(cornerRadius);
            drawable.SetColor(fillColor);
            // Stroke width is in pixels and is drawn inside the shape's bounds, over the edge of
            // the fill.
            drawable.SetStroke(borderWidth, borderColor);

            return drawable;
        }

        private BitmapDrawable ConvertDrawableToBitmapDrawable(Drawable drawable, Resources res)
        {
            var bitmapDrawable = drawable as BitmapDrawable;

            if (bitmapDrawable != null)
            {
                return bitmapDrawable;
            }

            Bitmap bitmap = null;

            // Drawables without an intrinsic size, such as a colour, are drawn into a 1x1 bitmap,
            // since a bitmap needs at least one pixel each way.
            if (drawable.IntrinsicWidth <= 0 || drawable.IntrinsicHeight <= 0)
            {
                bitmap = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888); // Single color bitmap will be created of 1x1 pixel
            }
            else
            {
                bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            }

            var canvas = new Canvas(bitmap);
            // Bounds must be set before Draw, or the drawable paints into an empty area.
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);
            // Passing res lets the new drawable take its density from those resources.
            bitmapDrawable = new BitmapDrawable(res, bitmap);

            return bitmapDrawable;
        }
    }
}
