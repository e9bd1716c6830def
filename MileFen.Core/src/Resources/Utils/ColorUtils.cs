using System.Drawing;

namespace MileFen.Core.Resources.Utils
{
    public static class ColorUtils
    {
        public static bool IsLightColor(Color color)
        {
            // Perceived brightness from weights 299/587/114 per thousand, giving 0 to 255.
            // Example: pure red gives 76, so it counts as dark; white gives 255.
            int brightness = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
            return brightness > 125;
        }

        public static Color UndefinedColor => Color.FromArgb(100, 255, 100);

        /// <summary>
        /// Linear Interpolating between colors.
        /// Useful for any kind of color animation with Lottie.
        /// For example, with different color steps of Lottie between 0 at frame start and maxThreshold (for example the Lottie color in the end of the animation) 
        /// </summary>
        public static Color InterpolateBetweenColors(Color beginColor, Color endColor, float maxThreshold)
        {
            // A fully transparent start colour only fades in the end colour's alpha, keeping its
            // RGB. Otherwise RGB is blended and the result is always opaque. Example: black to
            // white at 0.5 gives (127, 127, 127).
            if (beginColor.A == 0)
            {
                return Color.FromArgb((int)(endColor.A * maxThreshold), endColor.R, endColor.G, endColor.B);
            }

            var red = beginColor.R + (endColor.R - beginColor.R) * maxThreshold;
            var green = beginColor.G + (endColor.G - beginColor.G) * maxThreshold;
            var blue = beginColor.B + (endColor.B - beginColor.B) * maxThreshold;

            return Color.FromArgb((int)red, (int)green, (int)blue);
        }
    }
}
