/*
 * Keeps sync records for inbox messages, at most one per MessageId on insert, each with a group
 * string, a status and a timestamp. Records are listed by group, upserted by MessageId, and
 * deleted only when both the id and the status match. Status comparisons convert the stored value
 * with ToEnum, falling back to Unknown. All work runs through the base class ExecuteAsync, which
 * this class does not override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Model.Entities.Messages;
using MeltaVo.Core.Repositories.Messages;
using MeltaVo.Core.Utils;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl.Messages
{
    public class InboxMessageSyncDataRepository : BaseRepository<DBInboxMessageChangedData>,
        IInboxMessageSyncDataRepository
    {
        private string ToString(InboxMessageGroupType inboxMessageGroupType)
        {
            return EnumerableUtils.GetDescriptionFromEnumValue(inboxMessageGroupType);
        }

        async Task<List<DBInboxMessageChangedData>> IInboxMessageSyncDataRepository.GetAllInboxMessageSyncDataAsync(
            InboxMessageGroupType inboxMessageGroupType)
        {
            var result = new List<DBInboxMessageChangedData>();
            string messageGroupType = ToString(inboxMessageGroupType);

            await ExecuteAsync(async conn =>
            {
                if (inboxMessageGroupType == InboxMessageGroupType.All)
                {
                    result = await conn.Table<DBInboxMessageChangedData>().ToListAsync();
                }
                else
                {
                    result = await conn.Table<DBInboxMessageChangedData>().Where(m =>
                        m.MessageGroupType == messageGroupType).ToListAsync();
                }
            });

            return result;
        }

        /// <summary>
        /// Upserts by MessageId. A new id is inserted whole. An existing record gets only Status
        /// and TimeStamp copied, and only when the status differs, so a resend with the same status
        /// keeps the old timestamp. If the list holds the same id twice, the second entry finds the
        /// record the first one inserted and updates it only if its status differs.
        /// </summary>
        async Task IInboxMessageSyncDataRepository.InsertInboxMessageSyncDataAsync(
            List<DBInboxMessageChangedData> inboxMessageSyncData)
        {
            await ExecuteAsync(async conn =>
            {
                foreach (var sd in inboxMessageSyncData)
                {
                    var syncData = await conn.Table<DBInboxMessageChangedData>()
                        .Where(m => m.MessageId == sd.MessageId)
                        .FirstOrDefaultAsync();

                    if (syncData == null)
                    {
                        await conn.InsertAsync(sd);
                    }
                    else
                    {
                        if (syncData.Status != sd.Status)
                        {
                            syncData.Status = sd.Status;
                            syncData.TimeStamp = sd.TimeStamp;
                            await conn.UpdateAsync(syncData);
                        }
                    }
                }
            });
        }

        async Task IInboxMessageSyncDataRepository.DeleteInboxMessageSyncDataAsync(string messageId, DBInboxMessageChangedDataStatus status)
        {
            await ExecuteAsync(async conn =>
            {
                // The whole table is loaded and filtered in memory. Only the first record with
                // this id whose converted status equals the given status is deleted. Asking for
                // Unknown matches records whose status converts to Unknown.
                var allSyncData = await conn.Table<DBInboxMessageChangedData>().ToListAsync();
                var syncData = allSyncData.Where(m => m.MessageId == messageId).FirstOrDefault(m =>
                    m.Status.ToEnum(DBInboxMessageChangedDataStatus.Unknown) == status);

                if (syncData != null)
                {
                    await conn.DeleteAsync(syncData);
                }
            });
        }

        async Task IInboxMessageSyncDataRepository.DeleteInboxMessagesSyncDataAsync(List<string> messageIds, DBInboxMessageChangedDataStatus status)
        {
            await ExecuteAsync(async conn =>
            {
                foreach (var item in messageIds)
                {
                    // The table is reread for every id, so each check sees the rows deleted on
                    // earlier iterations. Ids without a matching record are skipped.
                    var allSyncData = await conn.Table<DBInboxMessageChangedData>().ToListAsync();
                    var syncData = allSyncData.Where(m => m.MessageId == item).FirstOrDefault(m =>
                        m.Status.ToEnum(DBInboxMessageChangedDataStatus.Unknown) == status);

                    if (syncData != null)
                    {
                        await conn.DeleteAsync(syncData);
                    }
                }
            });
        }
    }
}
