/*
 * Holds one what's-new entry: texts, an image given as a resource or a URL with a background color
 * and size mode, and a button command that receives the entry.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.ModalViews;

public interface IWhatsNewItem
{
    string KickerText { get; set; }
    string TitleText { get; set; }
    string BodyText { get; set; }
    string ButtonText { get; set; }
    string ImageResource { get; set; }
    string ImageUrl { get; set; }
    Color ImageBackgroundColor { get; set; }
    WhatsNewModalViewImageSizeMode ImageSizeMode { get; set; }
    IMvxAsyncCommand<IWhatsNewItem> ButtonClickedCommand { get; set; }
}
