using MileFen.Core.Colors;

namespace MileFen.Core.Resources.Styles.NavigationBars;

/// <summary>
/// Navigation bar style rules. The divider and the text share brand secondary, so changing one does
/// not update the other.
/// </summary>
public static class NavigationBarStyles
{
    /// <summary>
    /// Navigation Bar Styles
    /// </summary>
    public static class NavigationBarStyle
    {
        /// <summary>
        /// Text and Button Tint Color to be applied
        /// </summary>
        public static readonly System.Drawing.Color TextAndButtonTintColor = OpcoColors.SolneriaColors.BrandSecondary;
        
        /// <summary>
        /// Divider/Line Background Color
        /// </summary>
        public static readonly System.Drawing.Color DividerBackgroundColor = OpcoColors.SolneriaColors.BrandSecondary;
    }
}
