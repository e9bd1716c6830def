/*
 * Groups fixed values for an action menu into three nested static classes: menu container
 * appearance, animation timing and per-item padding. Numbers are const, so they are compiled into
 * each caller and a change needs the reading code rebuilt. Colors are static readonly because
 * System.Drawing.Color is a struct and cannot be const.
 */
using System.Drawing;
using MileFen.Core.Resources.Utils;

namespace MileFen.Core.Resources.Styles.ActionMenus
{
    /// <summary>
    /// Container for LANVEVEX specific action menu[-item] styles.
    /// </summary>
    public static class ActionMenuStyles
    {
        public static class ActionMenuStyle
        {
            /// <summary>
            /// The soft shadow color comes from ColorUtils.UndefinedColor, not from a palette
            /// entry, and both shadow sizes below are 0.
            /// </summary>
            public static readonly System.Drawing.Color IosSoftShadowColor = ColorUtils.UndefinedColor;

            public const float PaddingTop = 10.0f;
            public const float PaddingBottom = 10.0f;
            /// <summary>
            /// AndroidShadowHeight is an int while IosSoftShadowHeight is a float, so the Android
            /// value cannot hold fractions.
            /// </summary>
            public const int AndroidShadowHeight = 0;
            public const float IosSoftShadowHeight = 0;

            public const float CornerRadius = 4f;

            /// <summary>
            /// Selected and default items differ only in background, UIPrimaryTint7 versus UIWhite;
            /// text tint is BrandPrimary in both states.
            /// </summary>
            public static readonly System.Drawing.Color SelectedItemBackgroundColor = OpcoColors.SolneriaColors.UIPrimaryTint7;
            public static readonly System.Drawing.Color DefaultItemBackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color SelectedItemTextTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color OverlayBackgroundColor = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.BrandPrimary;
        }

        public static class ActionMenuDuration
        {
            /// <summary>
            /// The duration, in milliseconds, for the animation.
            /// </summary>
            public const int MillisecondsForAnimation = 350;
        }

        public static class ActionMenuItemStyle
        {
            public const float PaddingTop = 15.0f;
            public const float PaddingBottom = 15.0f;
            public const float PaddingRight = 19.0f;
            public const float PaddingLeft = 19.0f;
        }
    }
}
