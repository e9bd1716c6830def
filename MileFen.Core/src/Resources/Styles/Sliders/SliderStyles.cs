using MileFen.Core.Colors;
using MileFen.Core.Enums;

namespace MileFen.Core.Resources.Styles.Sliders;

/// <summary>
/// Slider style rules. Single and double sliders currently hold identical values, so a change meant
/// for both has to be made in both nested classes. The active range line is 4 units high and sits
/// over a 2-unit background line, so it stands 1 unit proud on each side if both are centred. The
/// 20-unit dot is five times the active line height. The default range 0 to 100 with an increment
/// of 1.0 gives 101 selectable values. DefaultMinimumValue must stay below DefaultMaximumValue, and
/// the increment should divide the span evenly so the maximum can be reached. In the disabled state
/// the active line, background line and dot all use UIGrey20, so the filled part can no longer be
/// told apart from the track.
/// </summary>
public static class SliderStyles
{
    /// <summary>
    /// Base Styles for single sliders
    /// </summary>
    public static class SliderSingleStyle
    {
        /// <summary>
        /// Text color for the input field
        /// </summary>
        public static readonly System.Drawing.Color TextFieldTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Divider/Line from the left color
        /// </summary>
        public static readonly System.Drawing.Color DividerActiveRangeColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Divider/Line from the left color - when slider control is disabled
        /// </summary>
        public static readonly System.Drawing.Color DividerActiveRangeColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Divider/Line full available width color
        /// </summary>
        public static readonly System.Drawing.Color DividerBackgroundColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Divider/Line full available width color - when slider control is disabled
        /// </summary>
        public static readonly System.Drawing.Color DividerBackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Dot color 
        /// </summary>
        public static readonly System.Drawing.Color DotColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Dot color - when slider control is disabled
        /// </summary>
        public static readonly System.Drawing.Color DotColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Width the TextField component occupies
        /// </summary>
        public const float InputFieldWidth = 120f;

        /// <summary>
        /// Height of divider/line from the left
        /// </summary>
        public const float HeightDividerActiveRange = 4f;

        /// <summary>
        /// Height of divider/line for the full available width
        /// </summary>
        public const float HeightDividerBackground = 2f;

        /// <summary>
        /// Width and height for the slider dot
        /// </summary>
        public const float DiameterDot = 20f;

        /// <summary>
        /// Default increment interval for the slider
        /// </summary>
        public const double DefaultIncrementInterval = 1.0;

        /// <summary>
        /// Padding for the entire control
        /// </summary>
        public const float Padding = 0f;

        /// <summary>
        /// Spacing between inner control elements
        /// </summary>
        public const float Spacing = 20f;

        /// <summary>
        /// Default minimum value of the slider
        /// </summary>
        public const double DefaultMinimumValue = 0;

        /// <summary>
        /// Default maximum value of the slider
        /// </summary>
        public const double DefaultMaximumValue = 100;
    }

     /// <summary>
    /// Base Styles for double sliders
    /// </summary>
    public static class SliderDoubleStyle
    {
        /// <summary>
        /// Text color for the input field
        /// </summary>
        public static readonly System.Drawing.Color TextFieldTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Divider/Line from the left color
        /// </summary>
        public static readonly System.Drawing.Color DividerActiveRangeColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Divider/Line from the left color - when slider control is disabled
        /// </summary>
        public static readonly System.Drawing.Color DividerActiveRangeColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Divider/Line full available width color
        /// </summary>
        public static readonly System.Drawing.Color DividerBackgroundColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Divider/Line full available width color - when slider control is disabled
        /// </summary>
        public static readonly System.Drawing.Color DividerBackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Dot color 
        /// </summary>
        public static readonly System.Drawing.Color DotColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Dot color - when slider control is disabled
        /// </summary>
        public static readonly System.Drawing.Color DotColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Width the TextField component occupies
        /// </summary>
        public const float InputFieldWidth = 120f;

        /// <summary>
        /// Height of divider/line from the left
        /// </summary>
        public const float HeightDividerActiveRange = 4f;

        /// <summary>
        /// Height of divider/line for the full available width
        /// </summary>
        public const float HeightDividerBackground = 2f;

        /// <summary>
        /// Width and height for the slider dot
        /// </summary>
        public const float DiameterDot = 20f;

        /// <summary>
        /// Default increment interval for the slider
        /// </summary>
        public const double DefaultIncrementInterval = 1.0;

        /// <summary>
        /// Padding for the entire control
        /// </summary>
        public const float Padding = 0f;

        /// <summary>
        /// Spacing between inner control elements
        /// </summary>
        public const float Spacing = 20f;

        /// <summary>
        /// Default minimum value of the slider
        /// </summary>
        public const double DefaultMinimumValue = 0;

        /// <summary>
        /// Default maximum value of the slider
        /// </summary>
        public const double DefaultMaximumValue = 100;
    }
}
