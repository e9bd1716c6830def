/*
 * Dialog appearance and animation timing: a style with rounded corners, no padding or spacing, and
 * palette colors for overlay, surface, texts and controls, plus a separate duration class.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Dialogs
{
    public static class DialogStyles
    {
        public static class BaseDialogStyle
        {
            public const bool IsButtonAlternativeStyle = true;
            public const float CornerRadius = 8f;
            public const float Padding = 0f;
            public const float Spacing = 0f;
            public static readonly Color OverlayBackgroundColor = OpcoColors.SolneriaColors.UIAlphaSecondary70;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color TitleTextColor = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly Color BodyTextColor = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly Color SelectorTintColor = OpcoColors.SolneriaColors.BrandTertiary;
            /// <summary>
            /// Title text, body text, selector and close button all take the same palette entry, so
            /// editing only one of them here sets that element apart from the rest.
            /// </summary>
            public static readonly Color CloseButtonTintColor = OpcoColors.SolneriaColors.BrandTertiary;
        }

        public static class DialogDuration
        {
            /// <summary>
            /// Counted in milliseconds. The value 350 equals GrowingBottomSheetDuration, but the
            /// two are separate constants, so editing one leaves the other unchanged.
            /// </summary>
            public const int MillisecondsForAnimation = 350;
        }
    }
}
