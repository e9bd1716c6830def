/*
 * Carries nothing but the sender, so subscribers learn only that it was published.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.ViewModels.Tour.MvxMessages
{
    public class NetworkTourFinishedMessage : MvxMessage
    {
        public NetworkTourFinishedMessage(object sender) : base(sender)
        {
        }
    }
}
