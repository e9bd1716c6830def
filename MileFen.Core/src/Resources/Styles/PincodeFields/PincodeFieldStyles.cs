namespace MileFen.Core.Resources.Styles.PincodeFields;
    
/// <summary>
/// Pincode style rules. Each digit box is 60 wide and 60 high with zero spacing. For example, four
/// digits plus the 20 left and 20 right padding take 4 × 60 + 40 = 280 units. An empty dot is 10
/// and a filled dot is 20, so both fit well inside the box. The border thickens from 1 to 2 when a
/// digit is active, so content can shift by 1 unless the layout allows for it.
/// </summary>
public static class PincodeFieldStyles
{
    /// <summary>
    /// Style rule for Pincode Fields
    /// </summary>
    public static class PincodeFieldStyle
    {
        /// <summary>
        /// Padding in the top
        /// </summary>
        public const float PaddingTop = 20f;

        /// <summary>
        /// Padding at the bottom
        /// </summary>
        public const float PaddingBottom = 20f;

        /// <summary>
        /// Padding on the left side
        /// </summary>
        public const float PaddingLeft = 20f;

        /// <summary>
        /// Padding on the right side
        /// </summary>
        public const float PaddingRight = 20f;

        /// <summary>
        /// Dot color when the content of a digit is empty
        /// </summary>
        public static readonly System.Drawing.Color DotEmptyColor = OpcoColors.SolneriaColors.BrandQuaternary;

        /// <summary>
        /// Dot color when the content of a digit is filled
        /// </summary>
        public static readonly System.Drawing.Color DotFilledColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// Dot color when the pincode verification produces an error
        /// </summary>
        public static readonly System.Drawing.Color DotErrorColor = OpcoColors.SolneriaColors.UINegative;

        /// <summary>
        /// Background color for the digits
        /// </summary>
        public static readonly System.Drawing.Color DigitBackgroundColor = OpcoColors.SolneriaColors.UIWhite;

        /// <summary>
        /// Border color for the digits when they are not selected
        /// </summary>
        public static readonly System.Drawing.Color BorderIdleColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// Border color for the digits when they are selected
        /// </summary>
        public static readonly System.Drawing.Color BorderActiveColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Pincode Digits
    /// </summary>
    public static class PincodeDigitStyle
    {
        /// <summary>
        /// Padding
        /// </summary>
        public const float Padding = 0;

        /// <summary>
        /// Spacing between the digits
        /// </summary>
        public const float Spacing = 0;

        /// <summary>
        /// Size of the dot for a digit that is empty
        /// </summary>
        public const int DotEmptySize = 10;

        /// <summary>
        /// Size of the dot for a digit that is filled
        /// </summary>
        public const int DotFilledSize = 20;

        /// <summary>
        /// Size of a digit (width and height)
        /// </summary>
        public const int DigitSize = 60;

        /// <summary>
        /// Border thickness in idle state
        /// </summary>
        public const int BorderIdleThickness = 1;

        /// <summary>
        /// Border thickness in active state
        /// </summary>
        public const int BorderActiveThickness = 2;

        /// <summary>
        /// Corner radius for the digit
        /// </summary>
        public const int DigitCornerRadius = 4;
    }
}
