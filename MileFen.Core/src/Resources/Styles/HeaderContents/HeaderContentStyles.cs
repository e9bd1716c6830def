/*
 * Colors for header content: an expanding header whose image, divider and text all use
 * BrandSecondary, and a text field style with an alternative.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.HeaderContents
{
    public static class HeaderContentStyles
    {
        public static class ExpandingContentHeaderStyle
        {
            public const float Spacing = 0f;
           
            public static readonly Color ImageTintIdle = OpcoColors.SolneriaColors.BrandSecondary;
            /// <summary>
            /// The pressed tint equals the idle tint, so pressing leaves the image color unchanged.
            /// </summary>
            public static readonly Color ImageTintPressed = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color DividerColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        }

        public static class HeaderContentTextFieldStyle
        {
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
        }

        /// <summary>
        /// Swaps the default pair: background and text trade BrandTertiary and BrandSecondary, so
        /// the text keeps the opposite palette entry to its background.
        /// </summary>
        public static class HeaderContentTextFieldAlternativeStyle
        {
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandTertiary;
        }
    }
}
