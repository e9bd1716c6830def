/*
 * Text button contract that adds text, text size, font and height. Its state-dependent colours are
 * grouped into TextButtonBackground and TextButtonTextColor objects, each read and replaced whole
 * through a get/set method pair.
 */
using System.Drawing;
using MileFen.Core.Enums;
using FontStyle = MileFen.Core.Enums.FontStyle;

namespace MileFen.Core.Definitions.Atoms.Buttons
{
    public interface ITextButton : IButton
    {
        string Text { get; set; }

        float TextSize { get; set; }

        FontStyle FontStyle { get; set; }

        float Height { get; set; }

        TextButtonBackground GetBackground();

        void SetBackground(TextButtonBackground background);

        TextButtonTextColor GetTextColor();

        void SetTextColor(TextButtonTextColor textColor);
    }
}
