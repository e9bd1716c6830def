/*
 * Input field appearance: shared text, padding and shape settings, then seven state classes
 * covering idle, active, read-only, and success and error in idle and active forms. Every state
 * class declares ImageVisible, BorderWidth, BottomBorderHeight and the border, image, text, hint
 * and background colors under the same names. The active forms also add a cursor color. Static
 * classes cannot implement an interface, so the compiler does not keep these sets aligned, and a
 * new field must be added to every state by hand.
 */
using System.Drawing;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Core.Resources.Styles.InputFields
{
    public static class InputFieldStyles
    {
        public static class InputFieldStyle
        {
            public const float TextSize = 18f;
            public const float LineHeight = 30f;
            public const float Kerning = 0f;
            /// <summary>
            /// Inner padding is 15 top and bottom and 20 left and right, the same numbers as the
            /// drop-down padding, so changing only these makes the two controls differ.
            /// </summary>
            public const float InputFieldPaddingTop = 15f;
            public const float InputFieldPaddingRight = 20f;
            public const float InputFieldPaddingBottom = 15f;
            public const float InputFieldPaddingLeft = 20f;
            public const float PaddingImage = 10f;
            public const float CornerRadius = 4f;
            public const bool FullBorder = true;

            /// <summary>
            /// Read from the body text field style when this class is initialized, so a change
            /// there carries over here. Being static readonly, it is looked up at run time rather
            /// than copied into callers.
            /// </summary>
            public static readonly FontStyle FontStyle = TextFieldStyles.BodyLTextFieldStyle.FontStyle;
            /// <summary>
            /// InputFieldStyle and each active state class hold a cursor color. All of them use
            /// BrandPrimary except the error active state, which uses UINegative.
            /// </summary>
            public static readonly Color CursorColor = OpcoColors.SolneriaColors.BrandPrimary;
        }
        
        public static class InputFieldIdleStyle
        {
            /// <summary>
            /// The plain idle, active and read-only states hide the status image. Only the success
            /// and error states set ImageVisible to true.
            /// </summary>
            public const bool ImageVisible = false;
            /// <summary>
            /// Idle forms and read-only use a 1-unit border and active forms use 2 units, while
            /// BottomBorderHeight stays 2 in every state.
            /// </summary>
            public const float BorderWidth = 1f;
            public const float BottomBorderHeight = 2f;
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
        }

        public static class InputFieldActiveStyle
        {
            public const bool ImageVisible = false;
            public const float BorderWidth = 2f;
            public const float BottomBorderHeight = 2f;
            /// <summary>
            /// Focus shows as a BrandPrimary border, with text, hint and background colors equal to
            /// the idle state.
            /// </summary>
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color CursorColor = OpcoColors.SolneriaColors.BrandPrimary;
        }

        public static class InputFieldReadOnlyStyle
        {
            public const bool ImageVisible = false;
            public const float BorderWidth = 1f;
            public const float BottomBorderHeight = 2f;
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.UIGrey20;
            /// <summary>
            /// Read-only differs from idle only in text color and a UIGrey10 background. Its
            /// border, image tint and hint color match idle.
            /// </summary>
            public static readonly Color TextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIGrey10;
        }

        public static class InputFieldSuccessActiveStyle
        {
            public const bool ImageVisible = true;
            public const float BorderWidth = 2f;
            public const float BottomBorderHeight = 2f;
            /// <summary>
            /// Success active differs from plain active only in showing the image, tinted
            /// UIPositive.
            /// </summary>
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.BrandPrimary;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.UIPositive;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color CursorColor = OpcoColors.SolneriaColors.BrandPrimary;
        }

        public static class InputFieldSuccessIdleStyle
        {
            public const bool ImageVisible = true;
            public const float BorderWidth = 1f;
            public const float BottomBorderHeight = 2f;
            /// <summary>
            /// Success idle matches plain idle apart from the visible image tinted UIPositive.
            /// </summary>
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.UIPositive;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
        }

        public static class InputFieldErrorActiveStyle
        {
            public const bool ImageVisible = true;
            public const float BorderWidth = 2f;
            public const float BottomBorderHeight = 2f;
            /// <summary>
            /// Error states keep the UINegative border in both forms, so the active form differs
            /// from the idle one only in border width (2 versus 1) and in having a CursorColor.
            /// </summary>
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UINegative;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.UINegative;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            /// <summary>
            /// Both error states fill the background with UINegative5 instead of UIWhite.
            /// </summary>
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UINegative5;
            public static readonly Color CursorColor = OpcoColors.SolneriaColors.UINegative;
        }

        public static class InputFieldErrorIdleStyle
        {
            public const bool ImageVisible = true;
            public const float BorderWidth = 1f;
            public const float BottomBorderHeight = 2f;
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UINegative;
            public static readonly Color ImageTintColor = OpcoColors.SolneriaColors.UINegative;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
            public static readonly Color HintTextColor = OpcoColors.SolneriaColors.UISecondaryTint60;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UINegative5;
        }
    }
}
