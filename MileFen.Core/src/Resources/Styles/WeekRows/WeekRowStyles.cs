/*
 * Holds styling for a week row of day blocks. BaseDayBlockStyle holds border widths, divider
 * heights, corner radius and neutral colors. DayBlockStyle and DayBlockOtherStyle each supply a
 * focus border and two divider colors. WeekRowStyle sets the row's padding and spacing. With no
 * using for System.Drawing, colors are written with the full type name.
 */
using MileFen.Core.Resources;

namespace MileFen.Core.Resources.Styles.WeekRows;

public static class WeekRowStyles
{
    public static class BaseDayBlockStyle
    {
        /// <summary>
        /// Each disabled border is one unit thinner than its enabled counterpart: idle goes from 1
        /// to 0 and focus from 2 to 1.
        /// </summary>
        public const float BorderWidthIdle = 1f;
        public const float BorderWidthIdleDisabled = 0f;
        public const float BorderWidthFocus = 2f;
        public const float BorderWidthFocusDisabled = 1f;

        /// <summary>
        /// The idle divider is 5 and drops to 1 on focus. There is no separate divider height for a
        /// focused, disabled block.
        /// </summary>
        public const float DividerHeightIdle = 5f;
        public const float DividerHeightIdleDisabled = 0f;
        public const float DividerHeightFocus = 1f;

        public const float CornerRadius = 4f;

        public const float Padding = 0f;
        public const float Spacing = 0f;

        public static readonly System.Drawing.Color BorderColorIdle = OpcoColors.SolneriaColors.UIGrey20;
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
        public static readonly System.Drawing.Color BackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
    }

    public static class DayBlockStyle
    {
        public static readonly System.Drawing.Color BorderColorFocus = OpcoColors.SolneriaColors.BrandPrimary;
        /// <summary>
        /// The idle-empty divider color is a literal and does not read BrandPrimary. Changing
        /// BrandPrimary updates the focus border and the filled divider, but not this one.
        /// </summary>
        public static readonly System.Drawing.Color DividerBackgroundColorIdleEmpty = System.Drawing.Color.FromArgb(133, 179, 234);
        public static readonly System.Drawing.Color DividerBackgroundColorIdleFilled = OpcoColors.SolneriaColors.BrandPrimary;
    }

    public static class DayBlockOtherStyle
    {
        /// <summary>
        /// Same member set as DayBlockStyle, with BrandQuinary in place of BrandPrimary and its own
        /// literal for the empty divider.
        /// </summary>
        public static readonly System.Drawing.Color BorderColorFocus = OpcoColors.SolneriaColors.BrandQuinary;
        public static readonly System.Drawing.Color DividerBackgroundColorIdleEmpty = System.Drawing.Color.FromArgb(242, 153, 145);
        public static readonly System.Drawing.Color DividerBackgroundColorIdleFilled = OpcoColors.SolneriaColors.BrandQuinary;
    }

    public static class WeekRowStyle
    {
        public const float Padding = 0f;
        /// <summary>
        /// Blocks in a row sit 2 apart, with no outer padding.
        /// </summary>
        public const float Spacing = 2f;
    }
}
