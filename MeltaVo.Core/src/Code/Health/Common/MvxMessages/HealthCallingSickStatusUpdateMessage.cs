/*
 * Messenger message with no payload beyond its sender, signalling a sick status update.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Health.Common.MvxMessages
{
    public class HealthCallingSickStatusUpdateMessage : MvxMessage
    {        
        public HealthCallingSickStatusUpdateMessage(object sender) : base(sender)
        {
        }
    }
}
