/*
 * Divider thickness, side insets and line color.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Dividers
{
    public static class DividerStyles
    {
        public static class DividerStyle
        {
            public const float Height = 1f;
            /// <summary>
            /// Holds the same value as Height, so both variants are 1 unit thick until one of them
            /// is edited.
            /// </summary>
            public const float LargeHeight = 1f;
            public const float PaddingLeft = 20f;
            public const float PaddingRight = 20f;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIGrey20;
        }
    }
}
