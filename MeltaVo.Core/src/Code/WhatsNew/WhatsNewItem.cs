/*
 * Plain data holder for one page of the what's-new modal: kicker, title, body and button texts, an
 * image given by resource name or URL with its background colour and size mode, and the command
 * the button runs.
 */
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.ModalViews;
using MileFen.Core.Enums;
using System.Drawing;

namespace MeltaVo.Core.Code.WhatsNew;

public class WhatsNewItem : IWhatsNewItem
{
    public string KickerText { get; set; }
    public string TitleText { get; set; }
    public string BodyText { get; set; }
    public string ButtonText { get; set; }
    public string ImageResource { get; set; }
    public string ImageUrl { get; set; }
    /// <summary>
    /// The command receives the item whose button was pressed.
    /// </summary>
    public IMvxAsyncCommand<IWhatsNewItem> ButtonClickedCommand { get; set; }
    public Color ImageBackgroundColor { get; set; }
    public WhatsNewModalViewImageSizeMode ImageSizeMode { get; set; }
}
