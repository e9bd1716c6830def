/*
 * Defaults for the image-with-text button, kept as public static fields that any caller can
 * overwrite. Colours come from the brand palette, and the text size is taken from the body M title
 * style.
 */
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Titles;
using static MileFen.Core.Resources.OpcoColors.SolneriaColors;

namespace MileFen.Core.Resources.Styles.Buttons
{
    public static class ImageTextButtonStyles
    {
        public static class ImageTextButtonStyle
        {
            public static float Width = 188f;
            public static float Height = 95f;
            public static System.Drawing.Color ColorIconAndText = BrandTertiary;
            public static System.Drawing.Color ColorIconAndtextDisabled = UIWhite;
            public static System.Drawing.Color ColorBackground = BrandPrimary;
            public static System.Drawing.Color ColorBackgroundDisabled = UIGrey20;
            public static System.Drawing.Color ColorStatePressed = BrandSecondary;
            public static FontStyle FontStyle = FontStyle.RegularV2;
            /// <summary>
            /// This value is read once, when the class is first initialised, so later changes to
            /// the title style's size are not picked up.
            /// </summary>
            public static float TextSize = TitleStyles.BodyM.TextSize;
        }
    }
}
