/*
 * Drop-down appearance in four parts: common sizes and colors, an idle state and an active state
 * with matching field names, and a base class with outer padding and image resource names. A
 * caller picks the idle or active class by name. Static classes share no interface, so a field
 * added to one state must be added to the other by hand.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.DropDowns
{
    public static class DropDownStyles
    {
        public static class DropDownStyle
        {
            /// <summary>
            /// With FullBorder true, a bottom border height of 2 units is also given. This equals
            /// the active border width, not the idle width of 1.
            /// </summary>
            public const bool FullBorder = true;
            public const float BottomBorderHeight = 2f;
            public const float CornerRadius = 4f;
            public const float Padding = 0f;
            public const float Spacing = 0f;
            /// <summary>
            /// Each list item is padded 15 top and bottom and 20 left and right, the same numbers
            /// as the outer padding in BaseDropDownStyle.
            /// </summary>
            public const float ItemPaddingTop = 15f;
            public const float ItemPaddingBottom = 15f;
            public const float ItemPaddingLeft = 20f;
            public const float ItemPaddingRight = 20f;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color ImageButtonTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color PickerViewBackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color PickerViewBorderColor = OpcoColors.SolneriaColors.UIGrey20;
            /// <summary>
            /// Unselected items get a transparent fill and the selected item gets BrandPrimary.
            /// </summary>
            public static readonly Color DefaultItemBackgroundColor = Color.Transparent;
            public static readonly Color SelectedItemBackgroundColor = OpcoColors.SolneriaColors.BrandPrimary;
        }

        public static class DropDownIdleStyle
        {
            public const float BorderWidth = 1f;
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
            /// <summary>
            /// Color.FromArgb with three arguments sets alpha to 255, so this is opaque black. It
            /// is one of the two colors in this file that is not taken from the palette.
            /// </summary>
            public static readonly Color ImageTintColor = Color.FromArgb(0, 0, 0);
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
        }

        public static class DropDownActiveStyle
        {
            /// <summary>
            /// The active state raises the border width from 1 to 2 and switches the border from
            /// UIGrey20 to BrandPrimary. Its text, hint and background colors equal the idle ones.
            /// </summary>
            public const float BorderWidth = 2f;
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.BrandPrimary;
            /// <summary>
            /// BottomLineColor exists only in the active state, and the idle class has no matching
            /// field.
            /// </summary>
            public static readonly Color BottomLineColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
        }

        public static class BaseDropDownStyle
        {
            public const float DropDownPaddingRight = 20f;
            public const float DropDownPaddingLeft = 20f;
            public const float DropDownPaddingTop = 15f;
            public const float DropDownPaddingBottom = 15f;
            /// <summary>
            /// Resource names are plain strings, so a misspelt name still compiles without error.
            /// </summary>
            public const string ImageButtonResource = "arrows_chevron_down";
            public const string ImageButtonSelectedResource = "basic_close";
        }
    }
}
