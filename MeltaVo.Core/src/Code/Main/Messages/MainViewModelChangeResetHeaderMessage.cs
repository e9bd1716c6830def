/*
 * Messenger message with no payload besides its sender. Its type alone is the signal.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeResetHeaderMessage : MvxMessage
    {
        public MainViewModelChangeResetHeaderMessage(object sender) : base(sender)
        {
        }
    }
}
