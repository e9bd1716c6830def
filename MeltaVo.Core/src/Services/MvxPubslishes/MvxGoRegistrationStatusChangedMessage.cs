/*
 * Payload-free MvvmCross messenger message, identified by its type and sender alone.
 */
using MvvmCross.Plugin.Messenger;
namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class MvxGoRegistrationStatusChangedMessage : MvxMessage
    {
        public MvxGoRegistrationStatusChangedMessage(object sender) : base(sender) { }
    }
}
