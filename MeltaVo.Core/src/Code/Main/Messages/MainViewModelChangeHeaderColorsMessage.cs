/*
 * Messenger message with two optional header colours. Both stay null unless the sender assigns
 * them after construction through the public setters.
 */
using System.Drawing;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeHeaderColorsMessage : MvxMessage
    {
        public Color? HeaderBackgroundColor { get; set; }
        public Color? HeaderTextAndButtonTintColor { get; set; }

        public MainViewModelChangeHeaderColorsMessage(object sender) : base(sender)
        {
        }
    }
}
