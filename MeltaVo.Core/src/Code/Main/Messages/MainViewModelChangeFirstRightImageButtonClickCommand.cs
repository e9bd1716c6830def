/*
 * Messenger message carrying an async command for the first right image button. The command is set
 * once and delivered as given.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeFirstRightImageButtonClickCommand : MvxMessage
    {
        public IMvxAsyncCommand Command { get; private set; }

        public MainViewModelChangeFirstRightImageButtonClickCommand(object sender, IMvxAsyncCommand command) : base(sender)
        {
            Command = command;
        }
    }
}
