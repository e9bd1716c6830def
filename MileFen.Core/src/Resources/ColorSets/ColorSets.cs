/*
 * Semantic color roles mapped onto palette entries: brand, background, title, body, subtle body,
 * link, and positive, negative and warning signals. Fields are static but not readonly, and Color
 * is a struct, so each holds its own copy and reassigning one affects every later reader.
 */
using static MileFen.Core.Resources.OpcoColors;

using Color = System.Drawing.Color;

namespace MileFen.Core.Resources.ColorSets
{
    public static class ColorSets
    {
        public static Color BrandColor = SolneriaColors.BrandPrimary;
        public static Color Background = SolneriaColors.BrandTertiary;
        public static Color TitleText = SolneriaColors.BrandSecondary;
        public static Color BodyText = SolneriaColors.BrandSecondary;
        public static Color SubtleBodyText = SolneriaColors.UISecondaryTint60;
        public static Color LinkText = SolneriaColors.BrandPrimary;
        public static Color Positive = SolneriaColors.UIPositive;
        public static Color Negative = SolneriaColors.UINegative;
        public static Color Warning = SolneriaColors.UIWarning;
    }
}
