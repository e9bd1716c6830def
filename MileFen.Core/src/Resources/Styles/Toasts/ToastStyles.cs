/*
 * Holds the fixed look of toast messages, grouped by state, plus their display timings. The
 * neutral, positive and negative classes share identical layout values: zero padding, spacing,
 * shadow heights, border width and side bar width, and a corner radius of 8. They differ only in
 * background color, text color and the ButtonIsAlternative flag. All values are compile-time
 * constants or static readonly fields, so they are set once when each class is first used.
 */
namespace MileFen.Core.Resources.Styles.Toasts;

/// <summary>
/// Toasts styles
/// </summary>
public static class ToastStyles
{
    /// <summary>
    /// Toast style rule for toasts in a neutral state
    /// </summary>
    public static class ToastStyleNeutral
    {
        public const float Padding = 0f;

        public const float Spacing = 0f;

        public const float iOSShadowHeight = 0f;

        public const float AndroidShadowHeight = 0f;

        public const float BorderWidth = 0f;

        public const float VerticalSideBarWidth = 0f;

        public const float CornerRadius = 8f;

        /// <summary>
        /// Color.Transparent and Color.Empty are different System.Drawing values that do not
        /// compare equal, even though both have zero alpha. Empty also reports IsEmpty as true, so
        /// code that tests for an unset color sees the border and side bar colors as unset but not
        /// the shadow color.
        /// </summary>
        public static readonly System.Drawing.Color ShadowColor = System.Drawing.Color.Transparent;

        public static readonly System.Drawing.Color BorderColor = System.Drawing.Color.Empty;

        public static readonly System.Drawing.Color VerticalSideBarColor = System.Drawing.Color.Empty;

        /// <summary>
        /// Neutral uses BrandTertiary as the background, while the positive and negative states
        /// reverse this and use BrandTertiary as the text color.
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;

        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        public const bool ButtonIsAlternative = false;
    }

    /// <summary>
    /// Toast style rule for toasts in a positive state
    /// </summary>
    public static class ToastStylePositive
    {
        public const float Padding = 0f;

        public const float Spacing = 0f;

        public const float iOSShadowHeight = 0f;

        public const float AndroidShadowHeight = 0f;

        public const float BorderWidth = 0f;

        public const float VerticalSideBarWidth = 0f;

        public const float CornerRadius = 8f;

        public static readonly System.Drawing.Color ShadowColor = System.Drawing.Color.Transparent;

        public static readonly System.Drawing.Color BorderColor = System.Drawing.Color.Empty;

        public static readonly System.Drawing.Color VerticalSideBarColor = System.Drawing.Color.Empty;

        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIPositive;

        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandTertiary;

        /// <summary>
        /// True for the positive and negative states and false only for neutral, so the alternative
        /// button goes with the colored backgrounds.
        /// </summary>
        public const bool ButtonIsAlternative = true;
    }

    /// <summary>
    /// Toast style rule for toasts in a negative state
    /// </summary>
    public static class ToastStyleNegative
    {
        public const float Padding = 0f;

        public const float Spacing = 0f;

        public const float iOSShadowHeight = 0f;

        public const float AndroidShadowHeight = 0f;

        public const float BorderWidth = 0f;

        public const float VerticalSideBarWidth = 0f;

        public const float CornerRadius = 8f;

        public static readonly System.Drawing.Color ShadowColor = System.Drawing.Color.Transparent;

        public static readonly System.Drawing.Color BorderColor = System.Drawing.Color.Empty;

        public static readonly System.Drawing.Color VerticalSideBarColor = System.Drawing.Color.Empty;

        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UINegative;

        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandTertiary;

        public const bool ButtonIsAlternative = true;
    }

    /// <summary>
    /// Toast style rule for toasts being visible for a certain amount of time
    /// </summary>
    public static class ToastDuration
    {
        /// <summary>
        /// Durations are in milliseconds: 2000 is 2 seconds and 7000 is 7 seconds.
        /// </summary>
        public const int MillisecondsShortDuration = 2000;

        public const int MillisecondsLongDuration = 7000;

        /// <summary>
        /// The 350 ms animation time is its own value and is not part of either display duration.
        /// </summary>
        public const int MillisecondsForAnimation = 350;
    }
}
