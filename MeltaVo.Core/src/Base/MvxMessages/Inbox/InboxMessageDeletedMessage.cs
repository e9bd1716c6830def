/*
 * MvvmCross messenger message that carries a deleted inbox message from its sender to subscribers,
 * exposed read-only through InboxMessage.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Inbox.Common;

namespace MeltaVo.Core.Base.MvxMessages.Inbox
{
    public class InboxMessageDeletedMessage : MvxMessage
    {
        private InboxMessage _inboxMessage;

        public InboxMessageDeletedMessage(object sender, InboxMessage inboxMessage) : base(sender)
        {
            _inboxMessage = inboxMessage;
        }

        public InboxMessage InboxMessage => _inboxMessage;
    }
}
