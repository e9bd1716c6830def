/*
 * Empty messenger message, published when the token-expired verification step finishes.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.ViewModels.TokenExpired
{
    public class MvxTokenExpiredCompletedMessage : MvxMessage
    {
        public MvxTokenExpiredCompletedMessage(object sender) : base(sender)
        {
        }
    }
}
