/*
 * Messenger message that wraps one NetworkContact. The contact is fixed when the message is built
 * and exposed to subscribers through a getter only.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Core.Base.MvxMessages.Network
{
    public class NetworkContactSelectedMessage : MvxMessage
    {
        private NetworkContact _networkContact;

        public NetworkContactSelectedMessage(object sender, NetworkContact contact)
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
