/*
 * Keeps records of changed inbox message data for syncing; deletes take a message id or id list
 * together with a DBInboxMessageChangedDataStatus, and reads are filtered by
 * InboxMessageGroupType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Model.Entities.Messages;

namespace MeltaVo.Core.Repositories.Messages
{
    public interface IInboxMessageSyncDataRepository
    {
        Task DeleteInboxMessageSyncDataAsync(string messageId, DBInboxMessageChangedDataStatus status);

        Task DeleteInboxMessagesSyncDataAsync(List<string> messageIds, DBInboxMessageChangedDataStatus status);

        Task InsertInboxMessageSyncDataAsync(List<DBInboxMessageChangedData> inboxMessageSyncData);

        Task<List<DBInboxMessageChangedData>> GetAllInboxMessageSyncDataAsync(InboxMessageGroupType inboxMessageGroupType);
    }
}
