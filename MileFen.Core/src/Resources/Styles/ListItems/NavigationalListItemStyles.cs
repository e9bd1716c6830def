namespace MileFen.Core.Resources.Styles.ListItems;

/// <summary>
/// Styles for NavigationalListItem
/// </summary>
public static class NavigationalListItemStyles
{
    /// <summary>
    /// Base Styles
    /// </summary>
    public static class NavigationalListItemStyle
    {
        /// <summary>
        /// Text Color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
        
        /// <summary>
        /// Image Tint color for left image
        /// </summary>
        public static readonly System.Drawing.Color LeftImageTintColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Image Tint color for right image
        /// </summary>
        public static readonly System.Drawing.Color RightImageTintColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Padding at the top
        /// </summary>
        public const float PaddingTop = 15f;

        /// <summary>
        /// Padding at the bottom
        /// </summary>
        public const float PaddingBottom = 15f;

        /// <summary>
        /// Padding at the left
        /// </summary>
        public const float PaddingLeft = 0f;

        /// <summary>
        /// Padding at the right
        /// </summary>
        public const float PaddingRight = 0f;
        
        /// <summary>
        /// Spacing between inner content
        /// </summary>
        public const float Spacing = 0f;
    }
}
