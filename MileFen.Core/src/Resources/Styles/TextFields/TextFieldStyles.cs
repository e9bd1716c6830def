using FontStyle = MileFen.Core.Enums.FontStyle;
using TextAlignment = MileFen.Core.Enums.TextAlignment;

namespace MileFen.Core.Resources.Styles.TextFields;

/// <summary>
/// Style rules for LANVEVEX Text Fields
/// </summary>
public static class TextFieldStyles
{
    /// <summary>
    /// Style rule for Title L TextFields
    /// </summary>
    public static class TitleLTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 40f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.15f;

        /// <summary>
        /// Kerning property for this TextField
        /// </summary>
        public const float Kerning = -2f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Title M TextFields
    /// </summary>
    public static class TitleMTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 30f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.25f;

        /// <summary>
        /// Kerning property for this Text Field
        /// </summary>
        public const float Kerning = -1f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Title S TextFields
    /// </summary>
    public static class TitleSTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 25f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.15f;

        /// <summary>
        /// Kerning property for this Text Field
        /// </summary>
        public const float Kerning = -1f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Title XS TextFields
    /// </summary>
    public static class TitleXSTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 16f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.55f;

        /// <summary>
        /// Kerning property for this Text Field
        /// </summary>
        public const float Kerning = 0f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Body L TextFields
    /// </summary>
    public static class BodyLTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 18f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.65f;

        /// <summary>
        /// Kerning property for this TextField
        /// </summary>
        public const float Kerning = 0f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Body M TextFields
    /// </summary>
    public static class BodyMTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 16f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.55f;

        /// <summary>
        /// Kerning property for this TextField
        /// </summary>
        public const float Kerning = 0f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Style rule for Body S TextFields
    /// </summary>
    public static class BodySTextFieldStyle
    {
        /// <summary>
        /// Font style for this TextField
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text size for this TextField
        /// </summary>
        public const float TextSize = 12f;

        /// <summary>
        /// Line height for this TextField - relative to its text size
        /// </summary>
        public const float LineHeightScaleForTextSize = 1.25f;

        /// <summary>
        /// Kerning property for this TextField
        /// </summary>
        public const float Kerning = 0f;

        /// <summary>
        /// Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;

        /// <summary>
        /// HTML Link Text Color for this TextField
        /// </summary>
        public static readonly System.Drawing.Color HtmlLinkTextColor = OpcoColors.SolneriaColors.BrandPrimary;
    }

    /// <summary>
    /// Base Styles for all TextField variants
    /// </summary>
    public static class BaseTextFieldStyle
    {
        /// <summary>
        /// TextAlignment for text fields
        /// </summary>
        public static readonly TextAlignment TextAlignment = TextAlignment.Left;

        /// <summary>
        /// If text fields support multiple lines
        /// </summary>
        public const bool MultipleLines = true;

        /// <summary>
        /// If text fields text can be selected
        /// </summary>
        public const bool TextSelectable = false;
    }
}
