/*
 * Messenger message that wraps one NetworkContact. Only the constructor stores the contact, and
 * the read-only NetworkContact getter returns it to subscribers.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Core.Base.MvxMessages.Network
{
    public class NetworkContactDeletedMessage : MvxMessage
    {
        private NetworkContact _networkContact;

        public NetworkContactDeletedMessage(object sender, NetworkContact contact)
            : base(sender)
        {
            _networkContact = contact;
        }

        public NetworkContact NetworkContact
        {
            get { return _networkContact; }
        }
    }    
}
