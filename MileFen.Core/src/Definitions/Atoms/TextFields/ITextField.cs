/*
 * Text view contract used by buttons, badges, cards, dialogs, list items and sheets in this
 * document. It adds text, font metrics, alignment, a line limit and colors to IView.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Atoms.TextFields
{
    public interface ITextField : IView
    {
        string Text { get; set; }
        bool MultipleLines { get; set; }
        bool TextSelectable { get; set; }
        float TextSize { get; set; }
        float LineHeightScaleForTextSize { get; set; }
        /// <summary>
        /// Read-only here, while TextSize and LineHeightScaleForTextSize are settable.
        /// </summary>
        float LineHeight { get; }
        float Kerning { get; set; }
        int MaxLines { get; set; }
        TextAlignment TextAlignment { get; set; }
        FontStyle FontStyle { get; set; }
        Color TextTintColor { get; set; }
        Color BackgroundColor { get; set; }
        Color HtmlLinkTextColor { get; set; }
    }
}
