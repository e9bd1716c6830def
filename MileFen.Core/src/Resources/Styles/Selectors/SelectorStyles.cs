using MileFen.Core.Colors;
using MileFen.Core.Enums;

namespace MileFen.Core.Resources.Styles.Selectors;

/// <summary>
/// Selector style rules. The checkbox and radio button show their label on the left, and the check
/// mark shows it on the right. The check mark uses the same "basic_check" image for both states, so
/// checked and unchecked differ only by colour: BrandPrimary versus UIGrey20. Because
/// ColorUnChecked and ColorDisabled are both UIGrey20, an unchecked selector looks the same as a
/// disabled one. Image names are given without an extension and must match a resource the platform
/// can resolve. The switch has no image or state colours here. It is the only selector with a
/// non-zero spacing, 10, between the control and its text. BaseSelectorStyle adds 15 above and
/// below every selector.
/// </summary>
public static class SelectorStyles
{
    /// <summary>
    /// Default Styles for all checkbox selectors
    /// </summary>
    public static class CheckBoxSelectorStyle
    {
        /// <summary>
        /// First state image resource
        /// </summary>
        public const string ImageResourceChecked = "checkbox_selected";

        /// <summary>
        /// Second state image resource
        /// </summary>
        public const string ImageResourceUnchecked = "checkbox_idle";

        /// <summary>
        /// Color for the first state image
        /// </summary>
        public static readonly System.Drawing.Color ColorChecked = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Color for the second state image
        /// </summary>
        public static readonly System.Drawing.Color ColorUnChecked = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the image when the selector is disabled
        /// </summary>
        public static readonly System.Drawing.Color ColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the text label
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// On which side the text should be displayed
        /// </summary>
        public static readonly SelectorTextPosition SelectorTextPosition = SelectorTextPosition.Left;

        /// <summary>
        /// Left padding
        /// </summary>
        public const float PaddingLeft = 0f;

        /// <summary>
        /// Right padding
        /// </summary>
        public const float PaddingRight = 0f;

        /// <summary>
        /// Spacing between image and text
        /// </summary>
        public const float Spacing = 0f;
    }

    /// <summary>
    /// Default Styles for all check mark selectors
    /// </summary>
    public static class CheckMarkSelectorStyle
    {
        /// <summary>
        /// First state image resource
        /// </summary>
        public const string ImageResourceChecked = "basic_check";

        /// <summary>
        /// Second state image resource
        /// </summary>
        public const string ImageResourceUnchecked = "basic_check";

        /// <summary>
        /// Color for the first state image
        /// </summary>
        public static readonly System.Drawing.Color ColorChecked = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Color for the second state image
        /// </summary>
        public static readonly System.Drawing.Color ColorUnChecked = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the image when the selector is disabled
        /// </summary>
        public static readonly System.Drawing.Color ColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the text label
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// On which side the text should be displayed
        /// </summary>
        public static readonly SelectorTextPosition SelectorTextPosition = SelectorTextPosition.Right;

        /// <summary>
        /// Left padding
        /// </summary>
        public const float PaddingLeft = 0f;

        /// <summary>
        /// Right padding
        /// </summary>
        public const float PaddingRight = 0f;

        /// <summary>
        /// Spacing between image and text
        /// </summary>
        public const float Spacing = 0f;
    }

    /// <summary>
    /// Default Styles for all radio button selectors
    /// </summary>
    public static class RadioButtonSelectorStyle
    {
        /// <summary>
        /// First state image resource
        /// </summary>
        public const string ImageResourceChecked = "radio_button_selected";

        /// <summary>
        /// Second state image resource
        /// </summary>
        public const string ImageResourceUnchecked = "radio_button_idle";

        /// <summary>
        /// Color for the first state image
        /// </summary>
        public static readonly System.Drawing.Color ColorChecked = OpcoColors.SolneriaColors.BrandPrimary;
        
        /// <summary>
        /// Color for the second state image
        /// </summary>
        public static readonly System.Drawing.Color ColorUnChecked = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the image when the selector is disabled
        /// </summary>
        public static readonly System.Drawing.Color ColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the text label
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// On which side the text should be displayed
        /// </summary>
        public static readonly SelectorTextPosition SelectorTextPosition = SelectorTextPosition.Left;

        /// <summary>
        /// Left padding
        /// </summary>
        public const float PaddingLeft = 0f;

        /// <summary>
        /// Right padding
        /// </summary>
        public const float PaddingRight = 0f;

        /// <summary>
        /// Spacing between image and text
        /// </summary>
        public const float Spacing = 0f;
    }

    /// <summary>
    /// Default Styles for all switch selectors
    /// </summary>
    public static class SwitchSelectorStyle
    {
        /// <summary>
        /// Color for the image when the selector is disabled
        /// </summary>
        public static readonly System.Drawing.Color ColorDisabled = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Color for the text label
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// On which side the text should be displayed
        /// </summary>
        public static readonly SelectorTextPosition SelectorTextPosition = SelectorTextPosition.Left;

        /// <summary>
        /// Left padding
        /// </summary>
        public const float PaddingLeft = 0f;

        /// <summary>
        /// Right padding
        /// </summary>
        public const float PaddingRight = 0f;

        /// <summary>
        /// Spacing between image and text
        /// </summary>
        public const float Spacing = 10f;
    }

    /// <summary>
    /// Base Style Rules
    /// </summary>
    public static class BaseSelectorStyle
    {
        /// <summary>
        /// Padding for top and bottom of the selectors
        /// </summary>
        public const float PaddingTopBottom = 15f;
    }
}
