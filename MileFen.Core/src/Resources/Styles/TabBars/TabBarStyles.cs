using MileFen.Core.Colors;

namespace MileFen.Core.Resources.Styles.TabBars;

/// <summary>
/// Tab bar style rules. The safe area uses RgnColor, not System.Drawing.Color, even though it
/// takes the same brand tertiary value as the bar background.
/// </summary>
public static class TabBarStyles
{
    /// <summary>
    /// Base Styles for Tab Bars
    /// </summary>
    public static class TabBarStyle
    {
        /// <summary>
        /// Background Color for the entire Tab Bar
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;

        /// <summary>
        /// Background Color for the safe area at the bottom
        /// </summary>
        public static readonly RgnColor SafeAreaBackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;

        /// <summary>
        /// Left padding before the tab bar items (they might have their own padding for spacing)
        /// </summary>
        public const float PaddingLeft = 20f;

        /// <summary>
        /// Right padding after the tab bar items (they might have their own padding for spacing)
        /// </summary>
        public const float PaddingRight = 20f;
    }
}
