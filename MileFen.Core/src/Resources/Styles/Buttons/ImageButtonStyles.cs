/*
 * Defines two image button variants with identical geometry: a 20 by 20 image view, padding 10 and
 * corner radius 20. They differ only in pressed background and idle image tint.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Buttons
{
    /// <summary>Holds constants and styles for the image buttons, STYLING-GUIDELINES: 2.2.4 Button Categories</summary>
    public static class ImageButtonStyles
    {
        public static class ImageButtonStyle
        {
            public const float Padding = 10;
            public const float ImageViewWidth = 20;
            public const float ImageViewHeight = 20;
            /// <summary>
            /// Width and Height are const aliases of ImageViewWidth and ImageViewHeight, both 20,
            /// so changing the image view size changes them too after recompiling.
            /// </summary>
            public const float Width = ImageViewWidth;
            public const float Height = ImageViewHeight;
            /// <summary>
            /// PaddingImage takes the value of Padding, 10. A const initializer that refers to
            /// another const is evaluated at compile time.
            /// </summary>
            public const float PaddingImage = Padding;
            public const float CornerRadius = 20;
            /// <summary>
            /// The idle background is Transparent, so a fill, UIPrimaryTint7 here, appears only
            /// when pressed.
            /// </summary>
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.UIPrimaryTint7;
            public static readonly System.Drawing.Color ImageTintIdle = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color ImageTintPressed = OpcoColors.SolneriaColors.BrandPrimary;
            /// <summary>
            /// The disabled tint is UIGrey20 and the pressed tint is BrandPrimary in both variants.
            /// </summary>
            public static readonly System.Drawing.Color ImageTintDisabled = OpcoColors.SolneriaColors.UIGrey20;
        }

        public static class ImageButtonAlternativeStyle
        {
            public const float Padding = 10;
            public const float ImageViewWidth = 20;
            public const float ImageViewHeight = 20;
            public const float Width = ImageViewWidth;
            public const float Height = ImageViewHeight;
            public const float PaddingImage = Padding;
            public const float CornerRadius = 20;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            /// <summary>
            /// The pressed fill UISecondaryTint80 and, below, the idle tint BrandTertiary are the
            /// only values that differ from ImageButtonStyle.
            /// </summary>
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.UISecondaryTint80;
            public static readonly System.Drawing.Color ImageTintIdle = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color ImageTintPressed = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color ImageTintDisabled = OpcoColors.SolneriaColors.UIGrey20;
        }
    }
}
