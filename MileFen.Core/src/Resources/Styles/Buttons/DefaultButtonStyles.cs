/*
 * Collects per-variant values for default buttons: Primary, Secondary and Tertiary families, each
 * in Large and Small sizes and in a normal and an Alternative color scheme, giving twelve classes
 * that repeat one member set of corner radius, border thickness, padding, shadow and idle, pressed
 * and disabled colors. The variants copy their numbers instead of referencing each other, so a
 * change meant for all of them must be made in each class. Numbers are const and are compiled into
 * each caller, so changing one requires rebuilding any code that reads it. Colors are static
 * readonly because System.Drawing.Color is a struct and cannot be const.
 */
using System.Drawing;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Utils;

namespace MileFen.Core.Resources.Styles.Buttons
{
    /// <summary>Holds the constants and styles for the default buttons, STYLING-GUIDELINES: 2.2.4 Button Categories</summary>
    public static class DefaultButtonStyles
    {
        /// <summary>
        /// Filled button with no border. It has a BrandPrimary fill and UIWhite text at idle, a
        /// BrandSecondary fill when pressed, and a UIGrey20 fill when disabled; text stays UIWhite
        /// in all three states. It uses the Large padding of 15 vertical and 20 horizontal.
        /// </summary>
        public static class PrimaryLargeDefaultButtonStyle
        {
            /// <summary>
            /// CornerRadius is 4 in all twelve variants, so changing the radius everywhere means
            /// editing each class.
            /// </summary>
            public const float CornerRadius = 4;
            /// <summary>
            /// Primary variants use a border thickness of 0 for idle, pressed and disabled, each
            /// paired with a Transparent border color below.
            /// </summary>
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            /// <summary>
            /// Large variants pad 15 at top and bottom and 20 at left and right. Small variants use
            /// 5 and 10, so a Large button has 20 more total vertical padding and 20 more total
            /// horizontal padding than a Small one.
            /// </summary>
            public const float PaddingTop = 15;
            public const float PaddingBottom = 15;
            public const float PaddingLeft = 20;
            public const float PaddingRight = 20;
            /// <summary>
            /// ShadowColor comes from ColorUtils.UndefinedColor in every variant, and both
            /// ShadowHeightIdle and ShadowHeightPressed are 0. The disabled shadow height is
            /// defined only in BaseDefaultButtonStyle.
            /// </summary>
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            /// <summary>
            /// Pressing swaps the fill from BrandPrimary to BrandSecondary. The disabled fill
            /// UIGrey20 is shared by all four Primary variants.
            /// </summary>
            public static readonly System.Drawing.Color BackgroundColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIWhite;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Has the same sizes and zero borders as PrimaryLargeDefaultButtonStyle but reversed
        /// colors. At idle it has a BrandTertiary fill with BrandPrimary text; when pressed, the
        /// fill becomes BrandPrimary with UIWhite text.
        /// </summary>
        public static class PrimaryLargeDefaultButtonAlternativeStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 15;
            public const float PaddingBottom = 15;
            public const float PaddingLeft = 20;
            public const float PaddingRight = 20;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandPrimary;
            /// <summary>
            /// The disabled state matches the non-alternative Primary style: UIGrey20 fill with
            /// UIWhite text.
            /// </summary>
            public static readonly System.Drawing.Color BackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            /// <summary>
            /// The idle text color here, BrandPrimary, is the same color the fill takes when
            /// pressed, so text color and fill trade places on press.
            /// </summary>
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIWhite;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Uses the same colors, border thickness and shadow as PrimaryLargeDefaultButtonStyle;
        /// only the padding shrinks, to 5 vertical and 10 horizontal.
        /// </summary>
        public static class PrimarySmallDefaultButtonStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 5;
            public const float PaddingBottom = 5;
            public const float PaddingLeft = 10;
            public const float PaddingRight = 10;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIWhite;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Uses the colors of PrimaryLargeDefaultButtonAlternativeStyle with the Small padding
        /// values.
        /// </summary>
        public static class PrimarySmallDefaultButtonAlternativeStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 5;
            public const float PaddingBottom = 5;
            public const float PaddingLeft = 10;
            public const float PaddingRight = 10;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIWhite;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Outlined button. At idle it has a transparent fill with a 2-unit BrandPrimary border and
        /// BrandPrimary text. When pressed, the border thickness drops to 0 and the border color to
        /// Transparent, while the fill becomes BrandPrimary, the idle border color, and the text
        /// becomes BrandTertiary.
        /// </summary>
        public static class SecondaryLargeDefaultButtonStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 2;
            /// <summary>
            /// In all four Secondary variants the border thickness runs 2, 0, 2 for idle, pressed
            /// and disabled, so pressed is the only borderless state.
            /// </summary>
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 2;
            public const float PaddingTop = 15;
            public const float PaddingBottom = 15;
            public const float PaddingLeft = 20;
            public const float PaddingRight = 20;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            /// <summary>
            /// The disabled state keeps the 2-unit border and the transparent fill but turns both
            /// border and text UIGrey20.
            /// </summary>
            public static readonly System.Drawing.Color BorderColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Alternative outline with a UIWhite border and UIWhite text at idle. When pressed, it
        /// fills with BrandTertiary and shows BrandPrimary text. The disabled state uses the same
        /// UIGrey20 border and text as the non-alternative Secondary style.
        /// </summary>
        public static class SecondaryLargeDefaultButtonAlternativeStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 2;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 2;
            public const float PaddingTop = 15;
            public const float PaddingBottom = 15;
            public const float PaddingLeft = 20;
            public const float PaddingRight = 20;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Uses the colors and borders of SecondaryLargeDefaultButtonStyle with Small padding. It
        /// is the only variant that also defines TextSize and Height, so reading those members from
        /// any other button class here will not compile.
        /// </summary>
        public static class SecondarySmallDefaultButtonStyle
        {
            /// <summary>
            /// TextSize is 18 and Height is 40; no other default button style class sets either
            /// value.
            /// </summary>
            public const float TextSize = 18;
            public const float Height = 40;
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 2;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 2;
            public const float PaddingTop = 5;
            public const float PaddingBottom = 5;
            public const float PaddingLeft = 10;
            public const float PaddingRight = 10;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Uses the colors of SecondaryLargeDefaultButtonAlternativeStyle with Small padding. It
        /// lacks the TextSize and Height that SecondarySmallDefaultButtonStyle adds.
        /// </summary>
        public static class SecondarySmallDefaultButtonAlternativeStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 2;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 2;
            public const float PaddingTop = 5;
            public const float PaddingBottom = 5;
            public const float PaddingLeft = 10;
            public const float PaddingRight = 10;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Text-only button with no border in any state and a transparent fill at idle and when
        /// disabled. Idle text is BrandSecondary. Pressing fills the background with BrandSecondary
        /// and turns the text UIWhite.
        /// </summary>
        public static class TertiaryLargeDefaultButtonStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 15;
            public const float PaddingBottom = 15;
            public const float PaddingLeft = 20;
            public const float PaddingRight = 20;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandSecondary;
            /// <summary>
            /// All four Tertiary variants show a fill only when pressed; idle and disabled
            /// backgrounds are Transparent.
            /// </summary>
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.UIWhite;
            /// <summary>
            /// Disabled text is UIGrey20 in every Tertiary variant.
            /// </summary>
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Shows BrandTertiary text over a transparent background at idle. Pressing fills with
        /// BrandTertiary and shows BrandSecondary text, so idle text color and pressed fill match
        /// here as well.
        /// </summary>
        public static class TertiaryLargeDefaultButtonAlternativeStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 15;
            public const float PaddingBottom = 15;
            public const float PaddingLeft = 20;
            public const float PaddingRight = 20;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Uses the colors and zero borders of TertiaryLargeDefaultButtonStyle with the Small
        /// padding of 5 vertical and 10 horizontal.
        /// </summary>
        public static class TertiarySmallDefaultButtonStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 5;
            public const float PaddingBottom = 5;
            public const float PaddingLeft = 10;
            public const float PaddingRight = 10;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.UIWhite;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Uses the colors of TertiaryLargeDefaultButtonAlternativeStyle with the Small padding of
        /// 5 vertical and 10 horizontal.
        /// </summary>
        public static class TertiarySmallDefaultButtonAlternativeStyle
        {
            public const float CornerRadius = 4;
            public const float BorderThicknessIdle = 0;
            public const float BorderThicknessPressed = 0;
            public const float BorderThicknessDisabled = 0;
            public const float PaddingTop = 5;
            public const float PaddingBottom = 5;
            public const float PaddingLeft = 10;
            public const float PaddingRight = 10;
            public static readonly System.Drawing.Color ShadowColor = ColorUtils.UndefinedColor;
            public static readonly System.Drawing.Color BackgroundColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BackgroundColorPressed = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color BackgroundColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorIdle = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorPressed = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color BorderColorDisabled = System.Drawing.Color.Transparent;
            public static readonly System.Drawing.Color TextColorIdle = OpcoColors.SolneriaColors.BrandTertiary;
            public static readonly System.Drawing.Color TextColorPressed = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly System.Drawing.Color TextColorDisabled = OpcoColors.SolneriaColors.UIGrey20;
            public const float ShadowHeightIdle = 0;
            public const float ShadowHeightPressed = 0;
        }

        /// <summary>
        /// Holds values that the variant classes do not repeat: font style, line height scale,
        /// orientation and the disabled shadow height.
        /// </summary>
        public static class BaseDefaultButtonStyle
        {
            public const FontStyle Style = FontStyle.RegularV1;
            /// <summary>
            /// The f suffix is required because a bare 1.65 is a double literal, which cannot
            /// initialize a const float.
            /// </summary>
            public const float LineHeightScaleForTextSize = 1.65f;
            /// <summary>
            /// ViewOrientation and FontStyle are enums, so unlike the colors they can be declared
            /// const.
            /// </summary>
            public const ViewOrientation Orientation = ViewOrientation.Horizontal;
            /// <summary>
            /// The variant classes define only idle and pressed shadow heights, so this is the
            /// single place the disabled shadow height is set, also 0.
            /// </summary>
            public const float ShadowHeightDisabled = 0;
        }
    }
}
