/*
 * Defines text size, padding, fonts and per-state colors for a text-only toggle button, all taken
 * from SolneriaColors. This style marks the checked state with a bottom border, 2 versus 1. It
 * uses UIGrey20 directly for the disabled text and border instead of an opacity-adjusted color.
 */
using System.Drawing;
using MileFen.Core.Enums;
using MileFen.Core.Resources;

namespace MileFen.Core.Resources.Styles.ToggleButtons;

public static class TextToggleButtonStyles
{
    public static class TextToggleButtonStyle
    {
        public const float TextSize = 16f;
        public const float BorderHeightBottomChecked = 2f;
        public const float BorderHeightBottomUnchecked = 1f;

        /// <summary>
        /// The padding values are static readonly rather than const. They are read at run time and
        /// cannot be used where a constant expression is required, unlike TextSize and the border
        /// heights above.
        /// </summary>
        public static readonly float PaddingTop = 20f;
        public static readonly float PaddingBottom = 20f;
        public static readonly float PaddingLeft = 15f;
        public static readonly float PaddingRight = 15f;
        public static readonly FontStyle FontStyle = FontStyle.RegularV2;
        public static readonly FontStyle CheckedFontStyle = FontStyle.RegularV2;

        // Label
        // For checked state
        public static readonly Color TextColorChecked = OpcoColors.SolneriaColors.BrandSecondary;       // BrandSecondary
        public static readonly Color BorderTintChecked = OpcoColors.SolneriaColors.BrandSecondary;       // BrandSecondary
        public static readonly Color BackgroundColorChecked = OpcoColors.SolneriaColors.BrandTertiary;       // BrandTertiary

        // For unchecked state
        public static readonly Color TextColorUnchecked = OpcoColors.SolneriaColors.UISecondaryTint60;     // UISecondaryTint60
        /// <summary>
        /// Checked and unchecked share the border tint and background, so only the text color and
        /// bottom border height tell them apart.
        /// </summary>
        public static readonly Color BorderTintUnchecked = OpcoColors.SolneriaColors.BrandSecondary;       // BrandSecondary
        public static readonly Color BackgroundColorUnchecked = OpcoColors.SolneriaColors.BrandTertiary;       // BrandTertiary

        // For dissabled state
        public static readonly Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;              // UIGrey20
        /// <summary>
        /// The disabled text and border both use UIGrey20, and the background stays BrandTertiary,
        /// as in the other states.
        /// </summary>
        public static readonly Color BorderTintDisabled = OpcoColors.SolneriaColors.UIGrey20;              // UIGrey20
        public static readonly Color BackgroundColorDisabled = OpcoColors.SolneriaColors.BrandTertiary;    // BrandTertiary
    }
}
