namespace MileFen.Core.Resources.Styles.SkeletonLoaders;

/// <summary>
/// Skeleton Loader related style rules
/// </summary>
public static class SkeletonLoaderStyles
{
    /// <summary>
    /// Skeleton Loader Standard Style
    /// </summary>
    public static class SkeletonLoaderDefaultStyle
    {
        /// <summary>
        /// Duration for the shimmer effect in milliseconds
        /// </summary>
        public const long ShimmerDuration = 800;

        /// <summary>
        /// Duration for the fade effect in milliseconds.
        /// </summary>
        public const long FadeDuration = 300;

        /// <summary>
        /// Color of the mask for the loader
        /// </summary>
        public static readonly System.Drawing.Color MaskColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color of the shimmer effect
        /// </summary>
        public static readonly System.Drawing.Color ShimmerColor = OpcoColors.SolneriaColors.UIAlphaWhite50;

        /// <summary>
        /// Corner radius for the skeleton loader.
        /// </summary>
        public const int CornerRadius = 4;

        /// <summary>
        /// Height variation to give the illusion of content height change
        /// </summary>
        public const int AnimationHeightChange = 10;
    }
}
