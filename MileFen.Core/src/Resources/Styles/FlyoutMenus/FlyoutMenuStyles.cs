/*
 * Flyout menu style values: menu padding, background, overlay and title colors, plus nested
 * classes for category headers and navigation entries.
 */
using MileFen.Core.Resources.Styles.Dividers;

using static MileFen.Core.Resources.OpcoColors;

using Color = System.Drawing.Color;

namespace MileFen.Core.Resources.Styles.FlyoutMenus
{
    public static class FlyoutMenuStyles
    {
        public const float Padding = 0;

        public static readonly Color MenuBackgroundColor = SolneriaColors.BrandTertiary;
        public static readonly Color OverlayBackgroundColor = SolneriaColors.UIAlphaSecondary70;
        public static readonly Color TitleTextColor = SolneriaColors.BrandSecondary;

        public static class NavigationCategoryStyle
        {
            public static readonly Color NavigationCategoryTextColor = SolneriaColors.BrandSecondary;
            /// <summary>
            /// Reuses the shared divider style's background color, read once when this nested class
            /// is initialized, so later changes there are not picked up.
            /// </summary>
            public static readonly Color DividerColor = DividerStyles.DividerStyle.BackgroundColor;
        }

        public static class NavigationItemStyle
        {
            public static readonly Color NavigationItemTextColor = SolneriaColors.BrandPrimary;
            public static readonly Color NavigationItemLeftIconColor = SolneriaColors.BrandPrimary;
            /// <summary>
            /// The right icon uses grey, unlike the text and left icon, which share the primary
            /// color.
            /// </summary>
            public static readonly Color NavigationItemRightIconColor = SolneriaColors.UIGrey20;
        }
    }
}
