/*
 * Caches inbox messages per InboxMessageGroupType: inserts, listing and badge counts are scoped to
 * a group, while reading, read or unread marking and deletion of a single message go by message
 * id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Model.Entities.Messages;

namespace MeltaVo.Core.Repositories.Messages
{
    public interface IInboxMessageRepository : IBaseRepository
    {
        Task<List<DBInboxMessage>> GetInboxMessagesAsync(InboxMessageGroupType inboxMessageGroupType, int maxResult);

        Task<DBInboxMessage> GetInboxMessageAsync(string messageId);

        Task DeleteInboxMessageAsync(string messageId);

        Task DeleteInboxMessagesAsync(List<string> messageIds);

        Task MarkInboxMessageAsReadAsync(string messageId);

        Task MarkInboxMessageAsUnreadAsync(string messageId);

        Task InsertInboxMessagesAsync(InboxMessageGroupType inboxMessageGroupType, List<DBInboxMessage> messages);

        Task<int> GetBadgeCountAsync(InboxMessageGroupType inboxMessageGroupType);

        /// <summary>
        /// This overload clears one group only, beside the parameterless DeleteAllAsync inherited
        /// from IBaseRepository that takes no group.
        /// </summary>
        Task DeleteAllAsync(InboxMessageGroupType inboxMessageGroupType);
    }
}
