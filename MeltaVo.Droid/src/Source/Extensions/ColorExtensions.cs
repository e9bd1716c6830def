/*
 * Color helpers: two overloads rebuild a color with a new alpha value, taking either an Android
 * color or an OpcoOverrideColor converted to System.Drawing.Color, and Darken scales a color's HSV
 * brightness.
 */
using Android.Graphics;
using MileFen.Core.Common.Models;

namespace MeltaVo.Droid.Source.Extensions
{
    public static class ColorExtensions
    {
        private const int FullTransparent = 255;

        public static Color WithTransparency(this Color color, int transparency)
        {
            return Color.Argb(transparency, color.R, color.G, color.B);
        }

        public static Color WithTransparency(this OpcoOverrideColor color, int transparency)
        {
            var drawingColor = (System.Drawing.Color)color;
            return Color.Argb(transparency, drawingColor.R, drawingColor.G, drawingColor.B);
        }

        /// <summary>
        /// The amount is clamped to 0..1 and multiplies brightness, so 1 keeps the color, 0.5
        /// halves its brightness, and 0 or less gives black.
        /// </summary>
        public static Color Darken(this Color color, float darkenAmount)
        {
            darkenAmount = darkenAmount > 1f ? 1f : darkenAmount;
            darkenAmount = darkenAmount < 0f ? 0f : darkenAmount;

            float[] hsv = new float[3];
            Color.ColorToHSV(color, hsv);
            hsv[2] *= darkenAmount;
            return Color.HSVToColor(hsv);
        }
    }
}
