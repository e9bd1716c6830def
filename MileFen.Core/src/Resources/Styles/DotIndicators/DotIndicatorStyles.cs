/*
 * Dot indicator settings split into two color sets, a default and an alternative, and one shared
 * base with image resource names and sizes. Both color sets use UIGrey20 for disabled dots. They
 * differ in their active and inactive colors.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.DotIndicators
{
    public static class DotIndicatorStyles
    {
        public static class DotIndicatorStyle
        {
            public static readonly Color ColorActive = OpcoColors.SolneriaColors.BrandPrimary;
            /// <summary>
            /// Active and inactive take the same palette entry in this set, while the shared base
            /// gives them different image resource names.
            /// </summary>
            public static readonly Color ColorInActive = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color ColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
        }

        public static class DotIndicatorAlternativeStyle
        {
            public static readonly Color ColorActive = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly Color ColorInActive = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly Color ColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
        }

        public static class BaseDotIndicatorStyle
        {
            public const string ImageResourceActive = "dot_selected";
            public const string ImageResourceInActive = "dot_idle";
            /// <summary>
            /// Disabled dots reuse the inactive image name. Within each color set, ColorDisabled is
            /// the only color that differs from the other two.
            /// </summary>
            public const string ImageResourceDisabled = "dot_idle";
            public const float DotSize = 20f;
            public const float DotPadding = 5f;
            public const float PaddingTop = 20f;
            public const float PaddingBottom = 20f;
            public const float PaddingLeft = 20f;
            public const float PaddingRight = 20f;
            public const float Spacing = 0f;
        }
    }
}
