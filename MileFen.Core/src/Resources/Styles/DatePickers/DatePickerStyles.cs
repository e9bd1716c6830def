/*
 * Date picker style values in nested static classes: shared values, iOS-only colors and
 * Android-only colors. The outer class has only an empty constructor, so values are read as
 * DatePickerStyles.DatePickerStyle.X and so on. Colors are static readonly fields copied from the
 * palette at type initialization, while names, timing and spacing are consts that are copied into
 * calling code when it compiles.
 */
using static MileFen.Core.Resources.OpcoColors;


using Color = System.Drawing.Color;

namespace MileFen.Core.Resources.Styles.DatePickers
{
    public class DatePickerStyles
    {
        public DatePickerStyles()
        {
        }

        public static class DatePickerStyle
        {
            public const string ImageResourceClearValue = "basic_close";
            public const string ImageResourceSelectValue = "basic_calendar";

            /// <summary>
            /// Animation duration in milliseconds: 350 is 0.35 seconds.
            /// </summary>
            public const int MillisecondsForAnimation = 350;
            public const float Padding = 0f;
            public const float Spacing = 20f;
            public static readonly Color HintTextColor = SolneriaColors.BrandPrimary;
            public static readonly Color ImageButtonTintColor = SolneriaColors.BrandPrimary;
        }
        
        public static class DatePickerIosSpecific
        {
            public static readonly Color DatePickerViewBackgroundColor = SolneriaColors.UIWhite;
            public static readonly Color DatePickerViewBorderColor = SolneriaColors.UIGrey20;
            /// <summary>
            /// Color.Transparent leaves unselected items with no fill of their own.
            /// </summary>
            public static readonly Color DatePickerViewDefaultItemBackgroundColor = Color.Transparent;
            public static readonly Color DatePickerViewSelectedItemBackgroundColor = SolneriaColors.BrandPrimary;
        }

        public static class DatePickerAndroidSpecific
        {
            public static readonly Color TitleTextFieldTextColor = SolneriaColors.BrandSecondary;
            public static readonly Color TitleContainerBackgroundColor = SolneriaColors.BrandPrimary;
            public static readonly Color YearTextFieldTextColor = SolneriaColors.UIGrey20;
            public static readonly Color SelectedValueTextFieldTextColor = SolneriaColors.BrandTertiary;
            public static readonly Color DatePickerYearsTitleM = SolneriaColors.BrandPrimary;
            public static readonly Color DatePickerYearsTitleS = SolneriaColors.BrandSecondary;
            public static readonly Color OverlayBackgroundColor = SolneriaColors.UIAlphaSecondary70;
        }
    }
}
