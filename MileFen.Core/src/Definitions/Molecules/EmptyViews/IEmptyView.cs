/*
 * Empty-state view made of an image, title, description and button text, with a flag that hides
 * the button, an async click command and the default button exposed read-only.
 */
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.EmptyViews
{
    public interface IEmptyView
    {
        string ImageResource { get; set; }

        string TitleText { get; set; }

        string DescriptionText { get; set; }

        string ButtonText { get; set; }

        bool IsButtonHidden { get; set; }

        IMvxAsyncCommand ClickCommand { get; set; }

        IDefaultButton TextButton { get; }
    }
}
