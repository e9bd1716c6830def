/*
 * Base header layout with zero padding, no curve, a BrandTertiary background and 20-unit divider
 * insets.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Headers
{
    public static class HeaderStyle
    {
        public static class BaseHeaderStyle
        {
            public const float PaddingTop = 0f;
            public const float PaddingBottom = 0f;
            public const float PaddingLeft = 0f;
            public const float PaddingRight = 0f;
            public const float CurveHeight = 0f;
            /// <summary>
            /// These insets equal DividerStyle.PaddingLeft and PaddingRight, but they are separate
            /// constants.
            /// </summary>
            public const float DividerPaddingLeft = 20f;
            public const float DividerPaddingRight = 20f;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
        }
    }
}
