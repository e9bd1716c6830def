/*
 * Declares a text view contract with a FeedbackTextFieldState and, for each of the idle, error,
 * success and strikethrough cases, its own text and text color property, plus shared typography,
 * line and background settings.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Atoms.FeedbackTextFields
{
    public interface IFeedbackTextField : IView
    {
        FeedbackTextFieldState State { get; set; }

        string TextIdle { get; set; }
        string TextError { get; set; }
        string TextSuccess { get; set; }
        string TextStrikethrough { get; set; }

        Color TextColorIdle { get; set; }
        Color TextColorError { get; set; }
        Color TextColorSuccess { get; set; }
        Color TextColorStrikethrough { get; set; }

        bool MultipleLines { get; set; }
        float TextSize { get; set; }
        float LineHeightScaleForTextSize { get; set; }
        /// <summary>
        /// LineHeight is the only get-only member here, so callers cannot assign it directly.
        /// </summary>
        float LineHeight { get; }
        float Kerning { get; set; }
        int MaxLines { get; set; }
        bool EnableTransitionAnimations { get; set; }

        TextAlignment TextAlignment { get; set; }
        FontStyle FontStyle { get; set; }

        Color BackgroundColor { get; set; }
    }
}
