using System.Drawing;

namespace MileFen.Core.Resources.Styles.TimePickers
{
    /// <summary>
    /// A class that holds style values for TimePicker.
    /// </summary>
    public class TimePickerStyles
    {
        /// <summary>
        /// Style values that works for both Android and Ios
        /// </summary>
        public static class TimePickerStyle
        {
            /// <summary>
            /// A string for image resource clear text
            /// </summary>
            public const string ImageResourceClearValue = "basic_close";

            /// <summary>
            /// A string for image resource select text
            /// </summary>
            public const string ImageResourceSelectValue = "arrows_chevron_down";

            /// <summary>
            /// A color instance for hint text
            /// </summary>
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.BrandPrimary;

            /// <summary>
            /// A color instance for image button tint
            /// </summary>
            public static readonly Color ImageButtonTintColor = OpcoColors.SolneriaColors.BrandPrimary;

            /// <summary>
            /// A color instance for overlay background
            /// </summary>
            public static readonly Color OverlayBackgroundColor = OpcoColors.SolneriaColors.UIAlphaSecondary70;
        }

        /// <summary>
        /// Style values that works for iOS specifically.
        /// </summary>
        public static class TimePickerIosSpecific
        {
            /// <summary>
            /// A color instance for time picker ios view background
            /// </summary>
            public static readonly Color TimePickerViewBackgroundColor = OpcoColors.SolneriaColors.UIWhite;

            /// <summary>
            /// A color instance for time picker ios border
            /// </summary>
            public static readonly Color TimePickerViewBorderColor = OpcoColors.SolneriaColors.UIGrey20;

            /// <summary>
            /// A color instance for time picker ios default item background
            /// </summary>
            public static readonly Color TimePickerViewDefaultItemBackgroundColor = Color.Transparent;

            /// <summary>
            /// A color instance for time picker ios selected item background
            /// </summary>
            public static readonly Color TimePickerViewSelectedItemBackgroundColor = OpcoColors.SolneriaColors.BrandPrimary;
        }
    }
}
