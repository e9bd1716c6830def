/*
 * Maps a design-system font style to an Android typeface by font family name and typeface style.
 * System gives the platform default typeface, and any style without its own case falls back to
 * regular sans-serif.
 */
using Android.Graphics;
using MileFen.Core.Enums;

namespace MileFen.Droid.Resources.Utils
{
    /// <summary>
    /// Maps the design system's font styles to Android typefaces.
    /// </summary>
    public static class ResourceUtils
    {
        public static Typeface FontForFontStyle(FontStyle fontStyle)
        {
            switch (fontStyle)
            {
                case FontStyle.Bold:
                    return Typeface.Create("sans-serif", TypefaceStyle.Bold);
                case FontStyle.SemiBold:
                    // SemiBold uses the medium family with bold style applied on top, so it
                    // renders heavier than Medium.
                    return Typeface.Create("sans-serif-medium", TypefaceStyle.Bold);
                case FontStyle.Medium:
                    return Typeface.Create("sans-serif-medium", TypefaceStyle.Normal);
                case FontStyle.Light:
                    return Typeface.Create("sans-serif-light", TypefaceStyle.Normal);
                case FontStyle.System:
                    return Typeface.Default;
                default:
                    return Typeface.Create("sans-serif", TypefaceStyle.Normal);
            }
        }
    }
}
