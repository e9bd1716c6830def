using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Core.Resources.Styles.MultiLineInputFields;

/// <summary>
/// Style rules for Multi Line Input Fields
/// </summary>
public static class MultiLineInputFieldStyles
{
    /// <summary>
    /// Base Styles
    /// </summary>
    public static class MultiLineInputFieldStyle
    {
        /// <summary>
        /// Font Style
        /// </summary>
        public static readonly Enums.FontStyle FontStyle = TextFieldStyles.BodyLTextFieldStyle.FontStyle;

        /// <summary>
        /// Text Size
        /// </summary>
        public const float TextSize = 18f;

        /// <summary>
        /// Line height
        /// </summary>
        public const float LineHeight = 30f;

        /// <summary>
        /// Kerning property that should be applied
        /// </summary>
        public const float Kerning = 0;

        /// <summary>
        /// Automatic padding top going to be applied to an Input Field
        /// </summary>
        public const float InputFieldPaddingTop = 15f;

        /// <summary>
        /// Automatic padding bottom going to be applied to an Input Field
        /// </summary>
        public const float InputFieldPaddingBottom = 15f;

        /// <summary>
        /// Automatic padding right going to be applied to an Input Field
        /// </summary>
        public const float InputFieldPaddingRight = 20f;

        /// <summary>
        /// Automatic padding left going to be applied to an Input Field
        /// </summary>
        public const float InputFieldPaddingLeft = 20f;

        /// <summary>
        /// General padding applied to the MultiLineInputField itself.
        /// There is no padding applied around the label since this style is vertically aligned
        /// </summary>
        public const float Padding = 0f;

        /// <summary>
        /// Spacing between Inner Content (Label + Input Field)
        /// </summary>
        public const float Spacing = 0f;

        /// <summary>
        /// Corner Radius for the Input Field border
        /// </summary>
        public const float CornerRadius = 4f;

        /// <summary>
        /// How many lines the MultiLineInputField should have initially
        /// </summary>
        public const int InitialLines = 3;

        /// <summary>
        /// Color for the cursor (text caret is blinking).
        /// Applicable on Android only
        /// </summary>
        public static readonly System.Drawing.Color CursorColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Styles for MultiLineInputField in IDLE state
    /// </summary>
    public static class MultiLineInputFieldIdleStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 1f;

        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
    }

    /// <summary>
    /// Styles for MultiLineInputField in ACTIVE state
    /// </summary>
    public static class MultiLineInputFieldActiveStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 2f;

        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.BrandPrimary;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;

        /// <summary>
        /// Color for the cursor (text caret is blinking).
        /// Applicable on Android only
        /// </summary>
        public static readonly System.Drawing.Color CursorColor = OpcoColors.SolneriaColors.BrandSecondary;
    }

    /// <summary>
    /// Styles for MultiLineInputField in READ ONLY state
    /// </summary>
    public static class MultiLineInputFieldReadOnlyStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 1f;
        
        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Text color 
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIGrey10;
    }

    /// <summary>
    /// Styles for MultiLineInputField in SUCCESS (ACTIVE) state
    /// </summary>
    public static class MultiLineInputFieldSuccessActiveStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 2f;

        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.UIPositive;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;

        /// <summary>
        /// Color for the cursor (text caret is blinking).
        /// Applicable on Android only
        /// </summary>
        public static readonly System.Drawing.Color CursorColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Styles for MultiLineInputField in SUCCESS (IDLE) state
    /// </summary>
    public static class MultiLineInputFieldSuccessIdleStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 1f;

        /// <summary>
        /// Bottom border height
        /// </summary>
        public const float BottomBorderHeight = 0f;

        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.UIPositive;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
    }

    /// <summary>
    /// Styles for MultiLineInputField in ERROR (ACTIVE) state
    /// </summary>
    public static class MultiLineInputFieldErrorActiveStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 2f;

        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.UINegative;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UINegative5;

        /// <summary>
        /// Color for the cursor (text caret is blinking).
        /// Applicable on Android only
        /// </summary>
        public static readonly System.Drawing.Color CursorColor = OpcoColors.SolneriaColors.UINegative;
    }

    /// <summary>
    /// Styles for MultiLineInputField in ERROR (IDLE) state
    /// </summary>
    public static class MultiLineInputFieldErrorIdleStyle
    {
        /// <summary>
        /// Border width
        /// </summary>
        public const float BorderWidth = 1f;

        /// <summary>
        /// Border color
        /// </summary>
        public static readonly System.Drawing.Color BorderColor = OpcoColors.SolneriaColors.UINegative;

        /// <summary>
        /// Text color
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Hint text color
        /// </summary>
        public static readonly System.Drawing.Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// Background color
        /// </summary>
        public static readonly System.Drawing.Color BackgroundColor = OpcoColors.SolneriaColors.UINegative5;
    }
}
