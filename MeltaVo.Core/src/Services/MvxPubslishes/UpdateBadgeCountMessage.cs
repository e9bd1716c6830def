/*
 * Payload-free MvvmCross messenger message, identified only by its type and sender.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class UpdateBadgeCountMessage : MvxMessage
    {
        public UpdateBadgeCountMessage(object sender)
            : base(sender)
        {
        }
    }
}
