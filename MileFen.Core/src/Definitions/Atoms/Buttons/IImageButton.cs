/*
 * Extends the shared button contract with a size, padding around the image, an image resource name
 * and a tint for each of the idle, pressed and disabled states.
 */
using System.Drawing;

namespace MileFen.Core.Definitions.Atoms.Buttons
{
    public interface IImageButton : IButton
    {
        float Width { get; set; }

        float Height { get; set; }

        float PaddingImage { get; set; }

        string ImageResource { get; set; }

        Color ImageTintIdle { get; set; }

        Color ImageTintPressed { get; set; }

        Color ImageTintDisabled { get; set; }
    }
}
