/*
 * Provides style values for bottom sheets as one nested static class per sheet kind, and every
 * class uses the BrandTertiary background. All classes except
 * BottomSheetSingleTextImageButtonStyle also set Padding and Spacing to 0 and left and right
 * divider padding to 20. The two TextImage classes add an 80 by 50 image view size. The values are
 * copied rather than shared, so a change meant for every sheet has to be repeated in each class.
 * Numbers are const and are compiled into callers.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.BottomSheets
{
    public static class BottomSheetStyles
    {
        /// <summary>
        /// The variant classes below repeat the same five values instead of referencing this class,
        /// so editing it leaves them unchanged.
        /// </summary>
        public static class BaseButtonBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            /// <summary>
            /// Left and right divider padding are both 20 in every class that defines them.
            /// </summary>
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        public static class SingleTextButtonBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        /// <summary>
        /// Despite its name, this class has no ImageViewWidth or ImageViewHeight, unlike the two
        /// TextImage classes further down.
        /// </summary>
        public static class TextAndImageButtonBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        public static class DoubleTextButtonBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        public static class ListItemSingleTextButtonBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        public static class TextImageBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            /// <summary>
            /// The image view is 80 wide and 50 high. TextImageSingleTextButtonBottomSheetStyle
            /// repeats the same pair, so a size change has to be made in both places.
            /// </summary>
            public const float ImageViewWidth = 80;
            public const float ImageViewHeight = 50;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        public static class TextImageSingleTextButtonBottomSheetStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            public const float ImageViewWidth = 80;
            public const float ImageViewHeight = 50;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        public static class BottomSheetSingleTextButtonStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
            public const float Padding = 0;
            public const float Spacing = 0;
            public const float DividerPaddingLeft = 20;
            public const float DividerPaddingRight = 20;
        }

        /// <summary>
        /// This class defines only a background color, so code that reads Padding, Spacing or
        /// divider members from it will not compile.
        /// </summary>
        public static class BottomSheetSingleTextImageButtonStyle
        {
            public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
        }
    }
}
