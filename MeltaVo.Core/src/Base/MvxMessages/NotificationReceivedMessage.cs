/*
 * Messenger message with optional text. The one-argument constructor leaves Message null, the
 * two-argument one sets it, and the public setter allows later changes.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Base.MvxMessages
{
    public class NotificationReceivedMessage : MvxMessage
    {
        public NotificationReceivedMessage(object sender)
            : base(sender)
        {
            
        }

        public NotificationReceivedMessage(object sender, string message)
            : base(sender)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
