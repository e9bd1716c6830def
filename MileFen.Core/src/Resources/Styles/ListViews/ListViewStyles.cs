/*
 * Swipeable list style values nested in an otherwise empty ListViewStyles class: backgrounds,
 * tints and image names for the left and right swipe actions, checked, unchecked and disabled
 * image tints, and a swipe percentage.
 */
using static MileFen.Core.Resources.OpcoColors;

using Color = System.Drawing.Color;

namespace MileFen.Core.Resources.Styles.ListViews
{
    public class ListViewStyles
    {
        public ListViewStyles()
        {
        }

        public static class SwipableDefaultStyle
        {
            public static readonly Color LeftSwipeBackgroundColor = SolneriaColors.UINegative;
            public static readonly Color LeftSwipeImageTintColor = SolneriaColors.BrandTertiary;
            public static readonly Color LeftSwipeTextTintColor = SolneriaColors.BrandTertiary;
            public static readonly Color RightSwipeBackgroundColor = SolneriaColors.BrandSenary;
            public static readonly Color RightSwipeImageTintColor = SolneriaColors.BrandTertiary;
            public static readonly Color RightSwipeTextTintColor = SolneriaColors.BrandTertiary;

            public static readonly Color ImageTintIdleCheckedColor = SolneriaColors.BrandPrimary;
            public static readonly Color ImageTintIdleUncheckedColor = SolneriaColors.UIGrey20;
            public static readonly Color ImageTintDisabled = SolneriaColors.UIGrey20;

            /// <summary>
            /// Image resource names as plain strings: contact_email for the right swipe,
            /// basic_trash for the left.
            /// </summary>
            public const string RightSwipeImageResource = "contact_email";
            public const string LeftSwipeImageResource = "basic_trash";

            /// <summary>
            /// A whole-number percentage, 40 rather than 0.4, so applying it to a length needs
            /// dividing by 100, e.g. 300 × 40 / 100 = 120.
            /// </summary>
            public const int SwipeTreshHoldPercentage = 40;
        }
    }
}
