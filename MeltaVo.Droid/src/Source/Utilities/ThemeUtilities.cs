/*
 * Reads a single attribute from the context's theme as a color, a color resource id, a pixel
 * dimension, a drawable or a style id. Each method requests one attribute into a TypedArray and
 * reads index 0. Most methods recycle the array once the value is read. The two color helpers
 * return fixed fallbacks when the context is null, while the others dereference the context
 * directly.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Color = Android.Graphics.Color;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class ThemeUtilities
    {
        public static Color ObtainThemeColor(this Context context, int themeAttributeId)
        {
            var outValue = new TypedValue();

            var arr = context?.ObtainStyledAttributes(outValue.Data, new int[] { themeAttributeId });

            if (arr != null)
            {
                // The second argument is the value returned when the attribute holds no color.
                Color color = arr.GetColor(0, Resource.Color.ColorPrimary);

                // Recycle is called only after reading, since a recycled array must not be read
                // again.
                arr.Recycle();

                return color;
            }
            else
            {
                return Color.Black;
            }
        }

        public static int ObtainThemeColorResourceId(Context context, int themeAttributeId)
        {
            var outValue = new TypedValue();

            var arr = context?.ObtainStyledAttributes(outValue.Data, new int[] { themeAttributeId });

            if (arr != null)
            {
                // Returns the resource id the attribute points to, not the resolved color. A
                // literal color in the theme yields the Transparent fallback.
                var color = arr.GetResourceId(0, Android.Resource.Color.Transparent);

                arr.Recycle();
                return color;
            }
            else
            {
                return Android.Resource.Color.Transparent;
            }
        }

        public static int ObtainThemeDimension(Context context, int themeAttributeId, int defaultPx = 0)
        {
            var outValue = new TypedValue();
            var arr = context.ObtainStyledAttributes(outValue.Data, new[] { themeAttributeId });
            // The dimension is converted to whole pixels, and defaultPx comes back when the
            // attribute is missing.
            int themeAttributeDimension = arr.GetDimensionPixelSize(0, defaultPx);

            arr.Recycle();

            return themeAttributeDimension;
        }

        public static Drawable ObtainThemeDrawable(Context context, int themeAttributeId)
        {
            var outValue = new TypedValue();
            var arr = context.ObtainStyledAttributes(outValue.Data, new[] { themeAttributeId });
            var drawable = GetDrawable(arr, 0);

            arr.Recycle();

            return drawable;
        }

        public static int ObtainSubTheme(Context context, int attribute)
        {
            TypedValue outValue = new TypedValue();
            var arr = context.ObtainStyledAttributes(outValue.Data, new[] { attribute });

            // The base app theme style is the fallback when the attribute is unset.
            return arr.GetResourceId(0, Resource.Style.LANVEVEXFieldAppTheme_Base);
        }

        private static Drawable GetDrawable(TypedArray array, int index)
        {
            // PeekValue reads the raw typed value without resolving it, so the branches below can
            // choose how to build the drawable.
            var value = array.PeekValue(index);

            if (value != null)
            {
                // String and Reference values are resolved into a drawable by the TypedArray.
                if (value.Type == DataType.String || value.Type == DataType.Reference)
                {
                    Drawable drawable = array.GetDrawable(index);

                    return drawable;
                }
                else if((value.Type >= DataType.FirstColorInt && value.Type <= DataType.LastColorInt) || value.Type == DataType.IntColorRgb8)
                {
                    Color color = array.GetColor(index, (int)Color.Transparent);

                    return new ColorDrawable(color);
                }
            }

            // A missing attribute or any other value type gives a transparent drawable instead of
            // null.
            return new ColorDrawable(Color.Transparent);
        }
    }
}
