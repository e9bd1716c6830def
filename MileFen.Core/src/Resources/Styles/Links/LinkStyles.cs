namespace MileFen.Core.Resources.Styles.Links;

/// <summary>
/// Styles for all LinkLabel variants
/// </summary>
public static class LinkStyles
{
    /// <summary>
    /// Default Styles for LinkLabel Buttons
    /// </summary>
    public static class DefaultLinkStyle
    {
        /// <summary>
        /// Font style of the label
        /// </summary>
        public static readonly Enums.FontStyle FontStyle = Enums.FontStyle.RegularV2;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Tint color overwriting the text color for the clickable part
        /// </summary>
        public static readonly System.Drawing.Color ClickableTextColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Text size of the label
        /// </summary>
        public const float TextSize = 16f;
        
        /// <summary>
        /// Line height <scale> for the underlying text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.55f;
        
        /// <summary>
        /// Kerning of the text
        /// </summary>
        public const float Kerning = 0f;
        
        /// <summary>
        /// Whether the label supports multiple lines
        /// </summary>
        public const bool MultipleLines = true;
    }
}
