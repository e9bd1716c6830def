/*
 * Image-only button with alternative and disabled flags, idle and pressed backgrounds, and an
 * image tint for idle, pressed and disabled.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.Buttons
{
    public interface IImageButton : IButton, IView
    {
        bool IsAlternative { get; set; }
        bool IsDisabled { get; set; }

        float ImageViewWidth { get; set; }
        float ImageViewHeight { get; set; }
        string ImageResource { get; set; }

        Color BackgroundColorIdle { get; set; }
        Color BackgroundColorPressed { get; set; }

        Color ImageTintIdle { get; set; }
        Color ImageTintPressed { get; set; }
        Color ImageTintDisabled { get; set; }

        /// <summary>
        /// Get-only, and separate from the settable ImageViewWidth and ImageViewHeight above.
        /// </summary>
        float Height { get; }
        float Width { get; }
    }
}
