using MileFen.Core.Extensions;

namespace MileFen.Core.Resources.Styles.Loaders;

/// <summary>
/// Blocking loader style rules. The overlay is brand tertiary passed through Transparent(80), and
/// the meaning of that argument is set by the extension method. Show and hide each take 250 ms, an
/// AnimationSpeed of 1 plays the "spinner" resource at normal speed, and the 150 × 70 box fixes the
/// size the animation is drawn at.
/// </summary>
public static class BlockingLoaderStyles
{
    /// <summary>
    /// Style rule for blocking loader control
    /// </summary>
    public static class BlockingLoaderStyle
    {
        /// <summary>
        /// Width for the animation
        /// </summary>
        public const int AnimationWidth = 150;
        
        /// <summary>
        /// Height for the animation
        /// </summary>
        public const int AnimationHeight = 70;
        
        /// <summary>
        /// Animation resource to show (without an extension)
        /// </summary>
        public const string AnimationResource = "spinner";
        
        /// <summary>
        /// Overlay color
        /// </summary>
        public static readonly System.Drawing.Color OverlayColor = OpcoColors.SolneriaColors.BrandTertiary.Transparent(80);

        /// <summary>
        /// Animation speed (default is 1x)
        /// </summary>
        public const float AnimationSpeed = 1f;

        /// <summary>
        /// Animation duration when showing the loader
        /// </summary>
        public const long ShowAnimationDuration = 250;

        /// <summary>
        /// Animation duration when hiding the loader
        /// </summary>
        public const long HideAnimationDuration = 250;
    }
}
