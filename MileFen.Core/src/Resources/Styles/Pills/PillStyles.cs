namespace MileFen.Core.Resources.Styles.Pills;

/// <summary>
/// Pill style rules. The 1000 corner radius is meant to be larger than half of any pill's height,
/// so the ends are always fully rounded.
/// </summary>
public static class PillStyles
{
    /// <summary>
    /// Pill Styles
    /// </summary>
    public static class PillStyle
    {
        /// <summary>
        /// Top and Bottom Padding
        /// </summary>
        public const float PaddingTopAndBottom = 5f;
        
        /// <summary>
        /// Left and Right Padding
        /// </summary>
        public const float PaddingLeftAndRight = 15f;
        
        /// <summary>
        /// Corner radius applied to pill
        /// </summary>
        public const float CornerRadius = 1000f; // just a big number
        
        /// <summary>
        /// Text Color
        /// </summary>
        public static readonly System.Drawing.Color TextTintColor = OpcoColors.SolneriaColors.BrandSecondary;
        
        /// <summary>
        /// Background Color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandSenary;
    }
}
