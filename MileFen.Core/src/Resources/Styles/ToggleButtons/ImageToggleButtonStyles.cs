/*
 * Sets fixed sizes and image tint colors for four image toggle button variants. Each variant is a
 * nested static class with the same member names, so a caller chooses a variant by class. The
 * large variants take their tints from SolneriaColors, while the small variants set every tint to
 * ColorUtils.UndefinedColor. There is no logic here, only values read at type initialization.
 */
using System.Drawing;
using MileFen.Core.Enums;
using MileFen.Core.Resources;
using MileFen.Core.Resources.Utils;

namespace MileFen.Core.Resources.Styles.ToggleButtons;

public static class ImageToggleButtonStyles
{
    /// <summary>
    /// The idle and pressed tints are equal, so the checked and unchecked states share the same
    /// tint. Only the disabled state uses a different color, UIGrey20.
    /// </summary>
    public static class ImageToggleButtonLargeStyle
    {
        public const float Width = 60f;
        public const float Height = 60f;
        public const float PaddingImage = 0f;

        // Unchecked state
        public static readonly Color ImageTintIdle = OpcoColors.SolneriaColors.BrandPrimary;                // BrandPrimary

        // Checked state
        public static readonly Color ImageTintPressed = OpcoColors.SolneriaColors.BrandPrimary;                   // BrandPrimary

        // Disabled
        public static readonly Color ImageTintDisabled = OpcoColors.SolneriaColors.UIGrey20;             // Grey20
    }

    /// <summary>
    /// Matches the large style in size and disabled tint, but tints idle and pressed with
    /// BrandTertiary instead of BrandPrimary.
    /// </summary>
    public static class ImageToggleButtonLargeAlternativeStyle
    {
        public const float Width = 60f;
        public const float Height = 60f;
        public const float PaddingImage = 0f;

        // Unchecked state
        public static readonly Color ImageTintIdle = OpcoColors.SolneriaColors.BrandTertiary;                             // BrandTertiary

        // Checked state
        public static readonly Color ImageTintPressed = OpcoColors.SolneriaColors.BrandTertiary;                             // BrandTertiary

        // Disabled
        public static readonly Color ImageTintDisabled = OpcoColors.SolneriaColors.UIGrey20;            // Grey20
    }

    /// <summary>
    /// A 40 by 40 square with 10 image padding, where the large variants are 60 by 60 with none.
    /// </summary>
    public static class ImageToggleButtonSmallStyle
    {
        public const float Width = 40f;
        public const float Height = 40f;
        public const float PaddingImage = 10f;

        // Unchecked state
        public static readonly Color ImageTintIdle = ColorUtils.UndefinedColor;

        // Checked state
        public static readonly Color ImageTintPressed = ColorUtils.UndefinedColor;

        // Disabled
        public static readonly Color ImageTintDisabled = ColorUtils.UndefinedColor;
    }

    /// <summary>
    /// Identical in every value to ImageToggleButtonSmallStyle.
    /// </summary>
    public static class ImageToggleButtonSmallAlternativeStyle
    {
        public const float Width = 40f;
        public const float Height = 40f;
        public const float PaddingImage = 10f;

        // Unchecked state
        public static readonly Color ImageTintIdle = ColorUtils.UndefinedColor;
        // Checked state
        public static readonly Color ImageTintPressed = ColorUtils.UndefinedColor;
        // Disabled
        public static readonly Color ImageTintDisabled = ColorUtils.UndefinedColor;
    }
}
