/*
 * Link list item layout constants, 5 units of top and bottom padding, none at the sides and no
 * spacing, plus one tint shared by the text and both images.
 */
using static MileFen.Core.Resources.OpcoColors;

using Color = System.Drawing.Color;

namespace MileFen.Core.Resources.Styles.ListItems
{
    public static class LinkListItemStyle
    {
        public const float PaddingTop = 5;
        public const float PaddingBottom = 5;
        public const float PaddingLeft = 0;
        public const float PaddingRight = 0;
        public const float Spacing = 0;

        public static readonly Color TextColor = SolneriaColors.UISecondaryTint60;
        public static readonly Color LeftImageTintColor = SolneriaColors.UISecondaryTint60;
        public static readonly Color RightImageTintColor = SolneriaColors.UISecondaryTint60;
    }
}
