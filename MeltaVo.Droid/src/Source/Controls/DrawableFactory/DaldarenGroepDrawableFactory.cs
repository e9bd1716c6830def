/*
 * Builds GradientDrawable backgrounds for buttons, edit texts and spinners, plus scaled icon
 * drawables for spinner items. Most public getters route to one of two private builders: a solid
 * rounded rectangle, or the same with a stroke whose color falls back to black. Spinner dropdown
 * items use a layered shape whose rounded corners and insets depend on the item's position.
 * Spinner icons are rasterized to a bitmap when needed, then scaled, optionally tinted and inset
 * from the right.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls.DrawableFactory
{
    public class DaldarenGroepDrawableFactory : IDrawableFactory
    {
        public Drawable GetPrimaryDisabledDrawable(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        public Drawable GetPrimaryNormalDrawable(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        /// <summary>
        /// Unlike normal and disabled primary, which are solid, pressed primary is outlined, and
        /// its default border width is 1 instead of -1.
        /// </summary>
        public Drawable GetPrimaryPressedDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = 1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSecondaryDisabledDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSecondaryNormalDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        /// <summary>
        /// Pressed secondary is solid and ignores its border arguments, while normal and disabled
        /// secondary are outlined.
        /// </summary>
        public Drawable GetSecondaryPressedDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        /// <summary>
        /// Tertiary normal and disabled return null, so callers receive no drawable for those
        /// states.
        /// </summary>
        public Drawable GetTertiaryDisabledDrawable()
        {
            return null;
        }

        public Drawable GetTertiaryNormalDrawable()
        {
            return null;
        }

        public Drawable GetTertiaryPressedDrawable(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        public Drawable GetEditTextNormalDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetEditTextDisabledDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetFilledBackgroundWithCornerRadius(Color fillColor, int cornerRadius)
        {
            return GetSolidDrawable(fillColor, cornerRadius);
        }

        public Drawable GetSpinnerBackgroundDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        public Drawable GetSpinnerDropdownBackgroundDrawable(Color fillColor, int cornerRadius, Color? borderColor = default, int borderWidth = -1)
        {
            return GetBorderDrawable(fillColor, cornerRadius, borderColor ?? Color.Black, borderWidth);
        }

        /// <summary>
        /// The bitmap is scaled to iconSize by iconSize, then tinted and padded.
        /// </summary>
        public Drawable GetSpinnerItemDrawable(Drawable icon, Resources res, int iconSize, Color? iconColor = default, int iconPadding = 0)
        {
            if (icon == null) return null;

            var bitmapDrawable = icon as BitmapDrawable;

            // Scaling below needs a Bitmap, so any other drawable type is drawn into one first.
            if (bitmapDrawable == null)
            {
                bitmapDrawable = ConvertDrawableToBitmapDrawable(icon, res);
            }

            // Scaling ignores aspect ratio: a 48x24 icon with iconSize 24 becomes 24x24; the false
            // argument turns bitmap filtering off.
            var scaledBitmapDrawable = new BitmapDrawable(res, Bitmap.CreateScaledBitmap(bitmapDrawable.Bitmap, iconSize, iconSize, false));
            // When the drawable's bounds exceed the bitmap, gravity keeps the bitmap at its own
            // size, vertically centered against the right edge.
            scaledBitmapDrawable.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;

            if (iconColor != null)
            {
                // SrcIn keeps the icon's alpha and replaces every color with iconColor, giving a
                // single-color silhouette.
                scaledBitmapDrawable.SetColorFilter(iconColor.Value, PorterDuff.Mode.SrcIn);
            }

            // The right inset leaves iconPadding pixels between the icon and the right edge of the
            // bounds.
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
            // The shape is inset by borderWidth, so its radius shrinks by the same amount; for
            // example, radius 10 with border 2 yields 8, letting the inner curve follow an outer
            // radius of 10.
            cornerRadius = cornerRadius - borderWidth;

            switch (position)
            {
                case CornerRadiusPostion.Top:
                    shape.SetCornerRadius(1);
                    // The eight values are x and y radii for top-left, top-right, bottom-right and
                    // bottom-left, so only the top corners are rounded here.
                    shape.SetCornerRadii(new float[] { cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0, 0, 0, 0 });
                    // Top items are inset on the left, top and right, with no bottom inset.
                    layerDrawable.SetLayerInset(0, borderWidth, borderWidth, borderWidth, 0);
                    break;
                case CornerRadiusPostion.Bottom:
                    shape.SetCornerRadius(1);
                    // Only the bottom-right and bottom-left corners are rounded.
                    shape.SetCornerRadii(new float[] { 0, 0, 0, 0, cornerRadius, cornerRadius, cornerRadius, cornerRadius });
                    // Bottom items are inset on the left, right and bottom, with no top inset.
                    layerDrawable.SetLayerInset(0, borderWidth, 0, borderWidth, borderWidth);
                    break;
                case CornerRadiusPostion.None:
                    // Middle items keep square corners and are inset only on the sides.
                    layerDrawable.SetLayerInset(0, borderWidth, 0, borderWidth, 0);
                    break;
            }

            return layerDrawable;
        }

        private Drawable GetSolidDrawable(Color fillColor, int cornerRadius)
        {
            var drawable = new GradientDrawable();
            // No stroke is set, and the radius applies equally to all four corners.
            drawable.SetCornerRadius(cornerRadius);
            drawable.SetColor(fillColor);

            return drawable;
        }

        private Drawable GetBorderDrawable(Color fillColor, int cornerRadius, Color borderColor, int borderWidth)
        {
            var drawable = new GradientDrawable();
            drawable.SetCornerRadius(cornerRadius);
            drawable.SetColor(fillColor);
            // borderWidth goes straight to SetStroke, so the -1 defaults of the public getters
            // arrive here unchanged.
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

            // Drawables without an intrinsic size, such as a plain color, get a 1x1 bitmap, which
            // GetSpinnerItemDrawable then stretches to iconSize by iconSize.
            if (drawable.IntrinsicWidth <= 0 || drawable.IntrinsicHeight <= 0)
            {
                bitmap = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888); // Single color bitmap will be created of 1x1 pixel
            }
            else
            {
                bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            }

            var canvas = new Canvas(bitmap);
            // Bounds match the canvas so the drawable fills the entire bitmap when drawn.
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);
            bitmapDrawable = new BitmapDrawable(res, bitmap);

            return bitmapDrawable;
        }
    }
}
