/*
 * Input field with an image button beside it, the button's image, an async click command and a
 * secure-content flag.
 */
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.InputFields
{
    public interface IActionInputField : IBaseInputField
    {
        IImageButton ImageButton { get; }

        IMvxAsyncCommand ClickCommand { get; set; }

        string ImageResource { get; set; }

        bool SecureContent { get; set; }
    }
}
