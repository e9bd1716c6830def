/*
 * Button with text and an image, one color shared by icon and text, and separate idle and pressed
 * backgrounds. It repeats IView, which IButton already includes.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.Buttons
{
    public interface IBottomButton : IButton, IView
    {
        string Text { get; set; }
        string ImageResource { get; set; }
        float ImageViewWidth { get; set; }
        float ImageViewHeight { get; set; }
        Color ColorIconAndText { get; set; }
        Color ColorBackgroundIdle { get; set; }
        Color ColorBackgroundPressed { get; set; }
    }
}
