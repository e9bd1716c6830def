/*
 * Describes a what's-new modal built from a carousel, a dot indicator and a close button, holding
 * the entries, an item count, the current index and the card background color.
 */
using System.Collections.Generic;
using System.Drawing;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Carousels;
using MileFen.Core.Definitions.Molecules.DotIndicator;

namespace MileFen.Core.Definitions.Molecules.ModalViews;

public interface IWhatsNewModalView
{
    ICarousel Carousel { get; }
    IDotIndicator DotIndicator { get; }
    IImageButton CloseButton { get; }

    IEnumerable<IWhatsNewItem> Items { get; set; }
    int ItemCount { get; set; }
    int CurrentIndex { get; set; }
    Color CardBackgroundColor { get; set; }
}
