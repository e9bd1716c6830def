/*
 * Twelve preset looks for text buttons, in primary, secondary and tertiary families, each with a
 * normal and an alternative colour scheme at heights 60 and 40. Each preset's fields match, by
 * name, the properties of TextButtonBackground and TextButtonTextColor plus the font, text size
 * and height of the text button contract, so a caller can copy them across to style a button.
 * Every preset uses font RegularV1, text size 18 and corner radius 4, and within each 60/40 pair
 * only Height differs. The fields are public, static and not readonly, so an assignment changes
 * the style for every later reader.
 */
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Enums;
using System.Drawing;
using static MileFen.Core.Resources.OpcoColors.SolneriaColors;
using FontStyle = MileFen.Core.Enums.FontStyle;

namespace MileFen.Core.Resources.Styles.Buttons
{
    public static class TextButtonStyles
    {
        /// <summary>
        /// Filled primary button at height 60: a BrandPrimary fill that turns BrandSecondary when
        /// pressed and UIGrey20 when disabled, with no border and white text in all three states.
        /// </summary>
        public static class Primary60ButtonStyle
        {
            /// <summary>
            /// RegularV1 and 18 recur unchanged in every preset below, so a global font change
            /// means editing each class.
            /// </summary>
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 60f;
            public static float CornerRadius = 4f;
            /// <summary>
            /// Border thickness is zero in every state, consistent with the transparent border
            /// colours below.
            /// </summary>
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = BrandPrimary;
            public static Color BackgroundColorPressed = BrandSecondary;
            public static Color BackgroundColorDisabled = UIGrey20;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = UIWhite;
            public static Color TextColorPressed = UIWhite;
            public static Color TextColorDisabled = UIWhite;
        }

        /// <summary>
        /// Same as Primary60ButtonStyle in every field except Height, which is 40 instead of 60.
        /// Change both together to keep the pair consistent.
        /// </summary>
        public static class Primary40ButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 40f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = BrandPrimary;
            public static Color BackgroundColorPressed = BrandSecondary;
            public static Color BackgroundColorDisabled = UIGrey20;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = UIWhite;
            public static Color TextColorPressed = UIWhite;
            public static Color TextColorDisabled = UIWhite;
        }

        /// <summary>
        /// Alternative primary scheme at height 60. When idle it shows a BrandTertiary fill with
        /// BrandPrimary text. When pressed it takes the normal primary idle look, a BrandPrimary
        /// fill with white text. When disabled it matches the normal primary button.
        /// </summary>
        public static class Primary60AlternativeButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 60f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = BrandTertiary;
            public static Color BackgroundColorPressed = BrandPrimary;
            public static Color BackgroundColorDisabled = UIGrey20;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = BrandPrimary;
            public static Color TextColorPressed = UIWhite;
            public static Color TextColorDisabled = UIWhite;
        }

        /// <summary>
        /// Height-40 counterpart of Primary60AlternativeButtonStyle; every other field is
        /// identical.
        /// </summary>
        public static class Primary40AlternativeButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 40f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = BrandTertiary;
            public static Color BackgroundColorPressed = BrandPrimary;
            public static Color BackgroundColorDisabled = UIGrey20;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = BrandPrimary;
            public static Color TextColorPressed = UIWhite;
            public static Color TextColorDisabled = UIWhite;
        }

        /// <summary>
        /// Outlined secondary button at height 60. When idle it has a transparent fill, a 2-unit
        /// BrandPrimary border and BrandPrimary text. When pressed, the border goes and the shape
        /// fills with BrandPrimary under BrandTertiary text.
        /// </summary>
        public static class Secondary60ButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 60f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 2f;
            /// <summary>
            /// Pressed thickness is 0 and the pressed border colour is transparent, so the pressed
            /// look comes from the filled background alone.
            /// </summary>
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 2f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandPrimary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = BrandPrimary;
            public static Color BorderColorPressed = Color.Transparent;
            /// <summary>
            /// When disabled it keeps the 2-unit outline, but both border and text turn UIGrey20
            /// over a transparent fill.
            /// </summary>
            public static Color BorderColorDisabled = UIGrey20;

            public static Color TextColorIdle = BrandPrimary;
            public static Color TextColorPressed = BrandTertiary;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Height-40 counterpart of Secondary60ButtonStyle; all other values match.
        /// </summary>
        public static class Secondary40ButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 40f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 2f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 2f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandPrimary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = BrandPrimary;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = UIGrey20;

            public static Color TextColorIdle = BrandPrimary;
            public static Color TextColorPressed = BrandTertiary;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Alternative secondary scheme at height 60, with a UIWhite outline and text when idle.
        /// Pressing fills it with BrandTertiary and turns the text BrandPrimary. When disabled,
        /// border and text turn UIGrey20, as in the normal secondary style.
        /// </summary>
        public static class Secondary60AlternativeButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 60f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 2f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 2f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandTertiary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = UIWhite;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = UIGrey20;

            public static Color TextColorIdle = UIWhite;
            public static Color TextColorPressed = BrandPrimary;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Height-40 counterpart of Secondary60AlternativeButtonStyle, sharing every colour and
        /// border value.
        /// </summary>
        public static class Secondary40AlternativeButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 40f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 2f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 2f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandTertiary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = UIWhite;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = UIGrey20;

            public static Color TextColorIdle = UIWhite;
            public static Color TextColorPressed = BrandPrimary;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Text-only tertiary button at height 60, with no border and no fill except when pressed,
        /// when BrandSecondary fills in behind white text. Idle text is BrandSecondary and disabled
        /// text is UIGrey20.
        /// </summary>
        public static class Tertiary60ButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 60f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandSecondary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = BrandSecondary;
            public static Color TextColorPressed = UIWhite;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Height-40 counterpart of Tertiary60ButtonStyle; all other values match.
        /// </summary>
        public static class Tertiary40ButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 40f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandSecondary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = BrandSecondary;
            public static Color TextColorPressed = UIWhite;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Alternative tertiary scheme at height 60. When idle it shows BrandTertiary text with
        /// nothing behind it. When pressed it shows a BrandTertiary fill with BrandSecondary text.
        /// Disabled text is UIGrey20.
        /// </summary>
        public static class Tertiary60AlternativeButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 60f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandTertiary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            public static Color TextColorIdle = BrandTertiary;
            /// <summary>
            /// Pressed text switches to BrandSecondary because the pressed fill takes
            /// BrandTertiary, the idle text colour.
            /// </summary>
            public static Color TextColorPressed = BrandSecondary;
            public static Color TextColorDisabled = UIGrey20;
        }

        /// <summary>
        /// Height-40 counterpart of Tertiary60AlternativeButtonStyle, sharing every colour and
        /// border value.
        /// </summary>
        public static class Tertiary40AlternativeButtonStyle
        {
            public static FontStyle FontStyle = FontStyle.RegularV1;
            public static float TextSize = 18f;
            public static float Height = 40f;
            public static float CornerRadius = 4f;
            public static float BorderThicknessIdle = 0f;
            public static float BorderThicknessPressed = 0f;
            public static float BorderThicknessDisabled = 0f;

            public static Color BackgroundColorIdle = Color.Transparent;
            public static Color BackgroundColorPressed = BrandTertiary;
            public static Color BackgroundColorDisabled = Color.Transparent;

            public static Color BorderColorIdle = Color.Transparent;
            public static Color BorderColorPressed = Color.Transparent;
            public static Color BorderColorDisabled = Color.Transparent;

            /// <summary>
            /// Same text colours as the height-60 alternative tertiary style: BrandTertiary when
            /// idle, BrandSecondary when pressed and UIGrey20 when disabled.
            /// </summary>
            public static Color TextColorIdle = BrandTertiary;
            public static Color TextColorPressed = BrandSecondary;
            public static Color TextColorDisabled = UIGrey20;
        }
    }
}
