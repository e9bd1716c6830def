/*
 * Fixed sizes and palette colors for a bottom button, kept in a nested static class that callers
 * read directly. The float values are const and get copied into callers when those compile, while
 * a Color cannot be const and so is static readonly.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Buttons
{
    public static class BottomButtonStyles
    {
        public static class BottomButtonStyle
        {
            public const float ImageViewWidth = 20f;
            public const float ImageViewHeight = 20f;
            public const float PaddingTop = 20f;
            public const float PaddingBottom = 20f;
            public const float PaddingLeft = 10f;
            public const float PaddingRight = 10f;
            public const float Spacing = 10f;
            public static readonly Color ColorIconAndText = OpcoColors.SolneriaColors.BrandTertiary;
            /// <summary>
            /// Uses the same palette entry as the unpressed color, so icon and text keep their
            /// color on press, and only the background switches from ColorBackground to
            /// ColorStatePressed.
            /// </summary>
            public static readonly Color ColorIconAndTextPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly Color ColorBackground = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color ColorStatePressed = OpcoColors.SolneriaColors.BrandSecondary;
        }
    }
}
