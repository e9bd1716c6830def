namespace MileFen.Core.Resources.Styles.ProgressBars;

/// <summary>
/// Progress bar style rules. A corner radius of 2.5 fully rounds the ends of a bar 5 units tall; a
/// taller bar would show flat sides.
/// </summary>
public static class ProgressBarStyles
{
    /// <summary>
    /// Base Styles rule for all progress bars
    /// </summary>
    public static class DefaultProgressBarStyle
    {
        /// <summary>
        /// Background Color for the progress bar
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Foreground Color for the progress bar
        /// </summary>
        public static readonly System.Drawing.Color ForegroundColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Corner radius for the progress bar
        /// </summary>
        public const float CornerRadius = 2.5f;
    }
}
