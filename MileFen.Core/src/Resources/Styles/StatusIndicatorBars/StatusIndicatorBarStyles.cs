using MileFen.Core.Colors;

namespace MileFen.Core.Resources.Styles.StatusIndicatorBars;

/// <summary>
/// Status indicator bar style rules. The bar uses the UI negative fill with brand tertiary text,
/// the same pairing as the negative toast.
/// </summary>
public static class StatusIndicatorBarStyles
{
    /// <summary>
    /// Base Styles for Status Indicator Bars
    /// </summary>
    public static class StatusIndicatorBarStyle
    {
        /// <summary>
        /// Background Color for the StatusIndicatorBar
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UINegative;

        /// <summary>
        /// Text Color for the StatusIndicatorBar
        /// </summary>
        public static readonly System.Drawing.Color StatusBarTextColor = OpcoColors.SolneriaColors.BrandTertiary;
    }
}
