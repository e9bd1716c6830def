/*
 * Supplies layout constants and per-state colors for a toggle button that shows an image beside a
 * label. Colors come from SolneriaColors and are grouped into checked, unchecked and disabled
 * states, for the label and for the icon. The disabled text and icon colors are computed at type
 * initialization by passing UISecondaryTint60 through the AddOpacity extension with 127. Sizes and
 * border heights are const, so callers get them as compile-time values.
 */
using System.Drawing;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using MileFen.Core.Resources;

namespace MileFen.Core.Resources.Styles.ToggleButtons;

public static class TextImageToggleButtonStyles
{
    public static class TextImageToggleButtonStyle
    {
        /// <summary>
        /// Vertical padding is uneven, 15 above and 20 below, while left and right are both 10.
        /// </summary>
        public const float Spacing = 5f;
        public const float PaddingLeft = 10f;
        public const float PaddingRight = 10f;
        public const float PaddingTop = 15f;
        public const float PaddingBottom = 20f;

        /// <summary>
        /// Only the top border changes with state, 3 when checked and 1 when unchecked. Both bottom
        /// border heights are 0.
        /// </summary>
        public const float BorderHeightTopChecked = 3f;
        public const float BorderHeightTopUnchecked = 1f;
        public const float BorderHeightBottomChecked = 0f;
        public const float BorderHeightBottomUnchecked = 0f;

        public const float WidthImage = 20f;
        public const float HeightImage = 20f;

        /// <summary>
        /// Both font styles are RegularV2, so checking the button does not change the font.
        /// </summary>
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
        /// Checked and unchecked share the border tint and background. Apart from border height,
        /// they differ only in text and icon color: BrandSecondary versus UISecondaryTint60.
        /// </summary>
        public static readonly Color BorderTintUnchecked = OpcoColors.SolneriaColors.BrandSecondary;       // BrandSecondary
        public static readonly Color BackgroundColorUnchecked = OpcoColors.SolneriaColors.BrandTertiary;       // BrandTertiary

        // For dissabled state
        public static readonly Color TextColorDisabled = OpcoColors.SolneriaColors.UISecondaryTint60.AddOpacity(127);
        /// <summary>
        /// The disabled border uses the palette's UIAlphaSecondary50 (alpha 128, on
        /// BrandSecondary's RGB). The disabled text and icon instead apply AddOpacity(127) to
        /// UISecondaryTint60.
        /// </summary>
        public static readonly Color BorderTintDisabled = OpcoColors.SolneriaColors.UIAlphaSecondary50;    // UIAlphaSecondary50
        public static readonly Color BackgroundColorDisabled = OpcoColors.SolneriaColors.BrandTertiary;    // BrandTertiary

        // Icon
        // For checked state
        public static readonly Color ImageTintChecked = OpcoColors.SolneriaColors.BrandSecondary;       // BrandSecondary

        // For unchecked state
        public static readonly Color ImageTintUnchecked = OpcoColors.SolneriaColors.UISecondaryTint60;    // UISecondaryTint60

        // For dissabled state
        public static readonly Color ImageTintDisabled = OpcoColors.SolneriaColors.UISecondaryTint60.AddOpacity(127);
    }
}
