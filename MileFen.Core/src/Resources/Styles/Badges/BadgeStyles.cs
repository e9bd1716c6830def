/*
 * Holds size, corner and color values for a plain badge and a count badge, plus an animation
 * duration. Both badges use the BrandSenary background.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Badges
{
    /// <summary>Container for LANVEVEX specific badged styles.</summary>
    public static class BadgeStyles
    {
        public static class BadgeStyle
        {
            public const float Diameter = 10;
            public const float Padding = 0;
            /// <summary>
            /// CornerRadius is half of Diameter here (5 of 10), as it is in CountBadgeStyle (10 of
            /// 20); changing one value alone breaks that ratio.
            /// </summary>
            public const float CornerRadius = 5;
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandSenary;
        }

        public static class CountBadgeStyle
        {
            public const float Diameter = 20;
            public const float Padding = 0;
            public const float CornerRadius = 10;
            /// <summary>
            /// Only CountBadgeStyle defines a TextColor.
            /// </summary>
            public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandSenary;
        }

        public static class BadgeAnimationDuration
        {
            /// <summary>
            /// The duration, in milliseconds, for the animation.
            /// </summary>
            public const int MillisecondsForAnimation = 300;
        }
    }
}
