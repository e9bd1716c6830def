/*
 * Expansion panel tints. The right image switches between an idle and an active color, text and
 * left image keep BrandPrimary, expanded text uses UISecondaryTint60, and there is no spacing
 * between parts.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.ExpansionPanels
{
    public static class ExpansionPanelStyles
    {
        public static class ExpansionPanelStyle
        {
            public const float Spacing = 0f;

            public static readonly Color TextTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color LeftImageTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color RightImageTintColorIdle = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color RightImageTintColorActive = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color ExpandedTextTintColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        }
    }
}
