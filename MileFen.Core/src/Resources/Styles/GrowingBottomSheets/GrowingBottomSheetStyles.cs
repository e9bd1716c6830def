/*
 * Growing bottom sheet surface in BrandTertiary with no padding or spacing, plus its animation
 * duration.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.GrowingBottomSheets
{
    public static class GrowingBottomSheetStyles
    {
        public static class GrowingbottomSheetStyle
        {
            public const float Spacing = 0f;
            public const float Padding = 0f;

            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;
        }

        public static class GrowingBottomSheetDuration
        {
            /// <summary>
            /// 350 ms, the same number as DialogDuration but held in a separate constant.
            /// </summary>
            public const int MillisecondsForAnimation = 350;

        }
    }
}
