/*
 * Messenger message with no payload; subscribers get only the sender and the message type.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Base.MvxMessages.Network
{
    public class NetworkSignedOutMessage : MvxMessage
    {
        public NetworkSignedOutMessage(object sender) : base(sender)
        {
        }
    }
}
