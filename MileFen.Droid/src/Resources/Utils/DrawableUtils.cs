using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using MileFen.Droid.Source.Extentions;
using Color = System.Drawing.Color;

namespace MileFen.Droid.Resources.Utils
{
    /// <summary>
    /// Builds the drawables and colour lists the controls use for their states (idle, pressed,
    /// disabled) and looks drawables up by resource name.
    /// </summary>
    public static class DrawableUtils
    {
        private static readonly int[] PressedState = { Android.Resource.Attribute.StatePressed };
        private static readonly int[] DisabledState = { -Android.Resource.Attribute.StateEnabled };
        private static readonly int[] IdleState = { };

        public static int GetDrawableIdForName(string name, Context context)
        {
            if (string.IsNullOrEmpty(name) || context == null) return 0;
            return context.Resources.GetIdentifier(name, "drawable", context.PackageName);
        }

        /// <summary>
        /// Returns null when no drawable of that name exists.
        /// </summary>
        public static Drawable GetDrawableForName(string name, Context context)
        {
            var id = GetDrawableIdForName(name, context);
            return id == 0 ? null : context.Resources.GetDrawable(id);
        }

        public static StateListDrawable GetStateListDrawable(Drawable idle, Drawable pressed, Drawable disabled)
        {
            var drawable = new StateListDrawable();
            if (disabled != null) drawable.AddState(DisabledState, disabled);
            if (pressed != null) drawable.AddState(PressedState, pressed);
            if (idle != null) drawable.AddState(IdleState, idle);
            return drawable;
        }

        /// <summary>
        /// A rounded rectangle with a fill and a border; radius and thickness are in dp.
        /// </summary>
        public static GradientDrawable GetBorderDrawable(Context context, Color backgroundColor, float cornerRadius, Color borderColor, float borderThickness)
        {
            var drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            drawable.SetColor(backgroundColor.ToAndroidColor());
            drawable.SetCornerRadius(context.DpToPixels(cornerRadius));
            if (borderThickness > 0)
            {
                drawable.SetStroke((int)context.DpToPixels(borderThickness), borderColor.ToAndroidColor());
            }
            return drawable;
        }

        public static ColorStateList GetColorStateList(Color idle, Color pressed, Color disabled)
        {
            return new ColorStateList(
                new[] { DisabledState, PressedState, IdleState },
                new[] { disabled.ToArgb(), pressed.ToArgb(), idle.ToArgb() });
        }
    }
}
