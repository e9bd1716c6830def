/*
 * Image-and-text button contract in which the icon and label share one colour, with a disabled
 * variant, while the background has separate idle, pressed and disabled colours.
 */
using System.Drawing;
using MileFen.Core.Enums;
using FontStyle = MileFen.Core.Enums.FontStyle;

namespace MileFen.Core.Definitions.Atoms.Buttons
{
    public interface IImageTextButton : IButton
    {
        string ImageResource { get; set; }

        string Text { get; set; }

        float Height { get; set; }

        float Width { get; set; }

        Color ColorIconAndText { get; set; }

        Color ColorIconAndTextDisabled { get; set; }

        Color ColorBackgroundIdle { get; set; }

        Color ColorBackgroundPressed { get; set; }

        Color ColorBackgroundDisabled { get; set; }

        FontStyle FontStyle { get; set; }

        float TextSize { get; set; }
    }
}
