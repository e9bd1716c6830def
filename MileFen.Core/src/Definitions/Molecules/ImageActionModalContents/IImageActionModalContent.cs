/*
 * Modal content container that exposes an image view, tagline and title text fields, an inner
 * content container, and positive and negative default buttons, all read-only. Only the tagline
 * color is settable here.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Containers;

namespace MileFen.Core.Definitions.Molecules.ImageActionModalContents
{
    public interface IImageActionModalContent : IContainer
    {
        IImageView ImageView { get; }

        ITextField TextFieldTagline { get; }
        ITextField TextFieldTitle { get; }

        IContainer ContentContainer { get; }

        IDefaultButton ButtonPositive { get; }
        IDefaultButton ButtonNegative { get; }
        Color TextFieldTagLineColor { get; set; }
    }
}
