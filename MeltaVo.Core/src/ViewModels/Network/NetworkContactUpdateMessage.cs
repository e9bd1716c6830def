/*
 * Messenger message that carries a NetworkProfile; the contact profile view model publishes it
 * after saving or removing a local contact.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Core.ViewModels.Network
{
    public class NetworkContactUpdateMessage : MvxMessage
    {
        public NetworkContactUpdateMessage(object sender, NetworkProfile profile) : base(sender)
        {
            this.NetworkProfile = profile;
        }

        public NetworkProfile NetworkProfile { get; set; }
    }
}
