/*
 * Messenger message that the PIN login step publishes when the PIN becomes blocked.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.SubViewModels.Security.Authentication
{
    public class MvxPinBlockLogoutMessage : MvxMessage
    {
        public MvxPinBlockLogoutMessage(object sender)
            : base(sender) { }
    }
}
