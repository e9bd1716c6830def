/*
 * Feedback text settings: size, line spacing and font for multi-line text, one color per feedback
 * state, and separate timings for the alpha, shrink, growth and translation animations.
 */
using System.Drawing;
using MileFen.Core.Enums;

namespace MileFen.Core.Resources.Styles.FeedbackTextFields
{
    public static class FeedbackTextFieldStyles
    {
        public static class FeedbackTextFieldStyle
        {
            public const float TextSize = 16f;
            /// <summary>
            /// A scale rather than an absolute height like InputFieldStyle.LineHeight. Applied to
            /// TextSize 16 it gives 24.8.
            /// </summary>
            public const float LineHeightScaleForTextSize = 1.55f;
            public const float Kerning = 0f;
            public const bool MultipleLines = true;

            public static readonly TextAlignment TextAlignment = TextAlignment.Start;
            public static readonly FontStyle FontStyle = FontStyle.RegularV1;

            public static readonly Color TextColorIdle = OpcoColors.SolneriaColors.UISecondaryTint60;
            /// <summary>
            /// Error and success take UINegative and UIPositive, the same entries used for the
            /// image tints of the input field error and success states.
            /// </summary>
            public static readonly Color TextColorError = OpcoColors.SolneriaColors.UINegative;
            public static readonly Color TextColorSuccess = OpcoColors.SolneriaColors.UIPositive;
            public static readonly Color TextColorStrikethrough = OpcoColors.SolneriaColors.UIGrey20;
        }

        public static class FeedbackTextFieldDuration
        {
            /// <summary>
            /// All four values are milliseconds and independent constants, so changing one does not
            /// rescale the others.
            /// </summary>
            public const int MillisecondsForAlphaAnimation = 400;
            public const int MillisecondsForShrinkAnimation = 250;
            public const int MillisecondsForGrowthAnimation = 200;
            public const int MillisecondsForTranslationAnimation = 300;
        }
    }
}
