/*
 * Builds ripple button backgrounds by reading corner radius, colors and border width from a
 * style's attributes, with fallbacks when an attribute is absent. Each public method swaps a style
 * id of 0 for an inherited default style, then reads the attributes and recycles the TypedArray.
 * It wraps a rounded shape from inherited helpers in an inset, and finally wraps that in a
 * RippleDrawable tinted with a pressed color.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.Core.Content;

namespace MeltaVo.Droid.Source.Factories.DrawableFactory
{
    public class PostLollipopDrawableFactory : AbstractDrawableFactory
    {
        public override Drawable GetPrimaryButtonBackground(Context context, int styleID)
        {
            if (styleID == 0)
            {
                styleID = GetDefaultPrimaryButtonStyle(context);
            }

            int[] attributes = { Resource.Attribute.ActionSheetButtonCornerRadius,
                                 Resource.Attribute.ActionSheetButtonBackgroundColor,
                                 Resource.Attribute.ActionSheetButtonPressedColor
                               };

            // ObtainStyledAttributes expects the attribute ids in ascending order, so the array is
            // sorted first. Each value is then looked up by its position after sorting, through
            // Array.IndexOf, not by its declared position.
            Array.Sort(attributes);

            TypedArray styledAttributes = context.ObtainStyledAttributes(styleID, attributes);
            // The fallback radius of 8 dp is converted to pixels for the current display, e.g. 16
            // px at a density of 2.
            var cornerRadius = styledAttributes.GetDimension(Array.IndexOf(attributes, Resource.Attribute.ActionSheetButtonCornerRadius), TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, context.Resources.DisplayMetrics));
            var fillColor = styledAttributes.GetColor(Array.IndexOf(attributes, Resource.Attribute.ActionSheetButtonBackgroundColor), Resource.Color.RED1);
            var pressedColor = styledAttributes.GetColor(Array.IndexOf(attributes, Resource.Attribute.ActionSheetButtonPressedColor), Resource.Color.BROWN4);

            // Recycle hands the TypedArray back to the framework for reuse, so it must come after
            // every read above.
            styledAttributes.Recycle();

            var drawable = GetInsetDrawable(context, GetSolidRectangleDrawable(fillColor, cornerRadius));

            // A null mask clips the ripple to the content drawable's shape, while the pressed
            // color tints the ripple.
            return GetRippleDrawable(pressedColor, drawable, null);
        }

        public override Drawable GetSecondaryButtonBackground(Context context, int styleID)
        {
            if (styleID == 0)
            {
                styleID = GetDefaultSecondaryButtonStyle(context);
            }

            int[] attributes = { Resource.Attribute.ActionSheetButtonBorderColor,
                                 Resource.Attribute.ActionSheetButtonBorderWidth,
                                 Resource.Attribute.ActionSheetButtonCornerRadius
                               };

            Array.Sort(attributes);

            TypedArray styledAttributes = context.ObtainStyledAttributes(styleID, attributes);
            var borderColor = styledAttributes.GetColor(Array.IndexOf(attributes, Resource.Attribute.ActionSheetButtonBorderColor), Resource.Color.GRAY6);
            var borderWidth = styledAttributes.GetDimension(Array.IndexOf(attributes, Resource.Attribute.ActionSheetButtonBorderWidth), TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, context.Resources.DisplayMetrics));
            var cornerRadius = styledAttributes.GetDimension(Array.IndexOf(attributes, Resource.Attribute.ActionSheetButtonCornerRadius), TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, context.Resources.DisplayMetrics));

            styledAttributes.Recycle();

            // The resting fill and both pressed colors are fixed resource colors, not style
            // attributes.
            var backgroundColor = new Color(ContextCompat.GetColor(context, Resource.Color.WHITE));
            var pressedBackgroundColor = new Color(ContextCompat.GetColor(context, Resource.Color.GRAY1));
            var pressedBorderColor = new Color(ContextCompat.GetColor(context, Resource.Color.BROWN2));

            var drawable = GetInsetDrawable(context, GetDrawableWithBorder(borderColor, backgroundColor, borderWidth, cornerRadius));
            // Passed as the ripple mask, where only its shape and alpha matter, so the ripple
            // stays inside the rounded outline while the pressed border color supplies the
            // ripple's color.
            var pressedDrawable = GetDrawableWithBorder(pressedBackgroundColor, pressedBackgroundColor, borderWidth, cornerRadius);

            return GetRippleDrawable(pressedBorderColor, drawable, pressedDrawable);
        }

        /// <summary>
        /// ColorStateList.ValueOf gives the same color for every state.
        /// </summary>
        private RippleDrawable GetRippleDrawable(Color pressedColor, Drawable content, Drawable mask)
        {
            return new RippleDrawable(ColorStateList.ValueOf(pressedColor), content, mask);
        }
    }
}
