/*
 * A messenger message with no payload besides the sender that published it.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.ViewModels.Go
{
    public class GoJobAppliedMessage : MvxMessage
    {
        public GoJobAppliedMessage(object sender) : base(sender)
        {

        }
    }
}
