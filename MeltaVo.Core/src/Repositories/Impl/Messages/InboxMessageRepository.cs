/*
 * Persists inbox messages in SQLite through the SQLite-Net extension methods. Each interface
 * method runs its work inside ExecuteAsync, which gets its connection from DatabaseService. A
 * group type becomes its description string: insert stamps that string onto MessageGroupType and
 * reads compare against it, while All skips the filter. Lookups by MessageId reload the row with
 * its children, so the recursive deletes that follow also remove the child rows.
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
using SQLiteNetExtensionsAsync.Extensions;

namespace MeltaVo.Core.Repositories.Impl.Messages
{
    public class InboxMessageRepository : BaseRepository<DBInboxMessage>, IInboxMessageRepository
    {
        /// <summary>
        /// Turns the enum into its description text. Insert, listing and badge counts rely on this
        /// giving the same string for the same value.
        /// </summary>
        private string ToString(InboxMessageGroupType inboxMessageGroupType)
        {
            return EnumerableUtils.GetDescriptionFromEnumValue(inboxMessageGroupType);
        }

        /// <summary>
        /// Deletes every message in the group, or every message for All. Each is loaded with its
        /// children first, so the recursive delete removes them too.
        /// </summary>
        async Task IInboxMessageRepository.DeleteAllAsync(InboxMessageGroupType inboxMessageGroupType)
        {
            await ExecuteAsync(async conn =>
            {
                var inboxMessages = await GetInboxMessagesAsync(conn, inboxMessageGroupType);
                foreach (var inboxMessage in inboxMessages)
                {
                    await conn.DeleteAsync(inboxMessage, recursive: true);
                }
            });
        }

        /// <summary>
        /// Loads every message with its children, then filters by group and takes at most maxResult
        /// in memory. For example, with 50 stored messages, 12 of them in the group, and maxResult
        /// 10, all 50 are loaded and the first 10 of the 12 come back. A maxResult of 0 gives an
        /// empty list.
        /// </summary>
        async Task<List<DBInboxMessage>> IInboxMessageRepository.GetInboxMessagesAsync(InboxMessageGroupType inboxMessageGroupType, int maxResult)
        {
            List<DBInboxMessage> result = new List<DBInboxMessage>();
            string messageGroupType = ToString(inboxMessageGroupType);

            await ExecuteAsync(async conn =>
            {
                if (inboxMessageGroupType == InboxMessageGroupType.All)
                {
                    result = (await conn.GetAllWithChildrenAsync<DBInboxMessage>(recursive: true)).Take(maxResult).ToList();
                } else
                {
                    result = (await conn.GetAllWithChildrenAsync<DBInboxMessage>(recursive: true)).Where(m => m.MessageGroupType == messageGroupType).Take(maxResult).ToList(); 
                }
            });

            return result;
        }

        /// <summary>
        /// Returns null when no row has this MessageId; otherwise it returns the message with its
        /// children.
        /// </summary>
        async Task<DBInboxMessage> IInboxMessageRepository.GetInboxMessageAsync(string messageId)
        {
            DBInboxMessage result = null;

            await ExecuteAsync(async conn =>
            {
                result = await GetInboxMessageAsync(conn, messageId);
            });
            
            return result;
        }

        /// <summary>
        /// Every message is stamped with the group string before saving, overwriting whatever the
        /// caller set, so later group filters find it. The save replaces rows with the same primary
        /// key and writes their children too.
        /// </summary>
        async Task IInboxMessageRepository.InsertInboxMessagesAsync(InboxMessageGroupType inboxMessageGroupType, List<DBInboxMessage> messages)
        {
            string messageGroupType = ToString(inboxMessageGroupType);

            await ExecuteAsync(async conn =>
            {
                foreach(DBInboxMessage dbMessage in messages)
                {
                    dbMessage.MessageGroupType = messageGroupType;
                }

                await conn.InsertOrReplaceAllWithChildrenAsync(messages, true);
            });
        }

        async Task IInboxMessageRepository.MarkInboxMessageAsReadAsync(string messageId)
        {
            await ExecuteAsync(async conn =>
            {
                // Only IsRead changes, so the row is read without children. An unknown id leaves
                // the table untouched.
                var inboxMessage = await conn.Table<DBInboxMessage>().Where(m => m.MessageId == messageId).FirstOrDefaultAsync();
                if (inboxMessage != null)
                {
                    inboxMessage.IsRead = true;
                    await conn.UpdateAsync(inboxMessage);
                }
            });
        }

        async Task IInboxMessageRepository.MarkInboxMessageAsUnreadAsync(string messageId)
        {
            await ExecuteAsync(async conn =>
            {
                var inboxMessage = await conn.Table<DBInboxMessage>().Where(m => m.MessageId == messageId).FirstOrDefaultAsync();
                if (inboxMessage != null)
                {
                    inboxMessage.IsRead = false;
                    await conn.UpdateAsync(inboxMessage);
                }
            });
        }

        async Task IInboxMessageRepository.DeleteInboxMessageAsync(string messageId)
        {
            await ExecuteAsync(async conn =>
            {
                // The helper loads the children so the recursive delete can reach them. A missing
                // id is ignored.
                var inboxMessage = await GetInboxMessageAsync(conn, messageId);
                if (inboxMessage != null)
                {
                   await conn.DeleteAsync(inboxMessage, recursive: true);
                }
            });
        }

        async Task IInboxMessageRepository.DeleteInboxMessagesAsync(List<string> messageIds)
        {
            await ExecuteAsync(async conn =>
            {
                // Each id is looked up on its own. Ids that are not found are skipped, including a
                // repeated id already deleted earlier in the loop.
                foreach (string id in messageIds)
                {
                    var inboxMessage = await GetInboxMessageAsync(conn, id);
                    if (inboxMessage != null)
                    {
                        await conn.DeleteAsync(inboxMessage, recursive: true);
                    }
                }
            });
        }

        async Task<int> IInboxMessageRepository.GetBadgeCountAsync(InboxMessageGroupType inboxMessageGroupType)
        {
            int result = 0;
            string messageGroupType = ToString(inboxMessageGroupType);

            await ExecuteAsync(async conn =>
            {
                // The count runs as a query on the flag and group columns without loading
                // children. All counts every unread message.
                if (inboxMessageGroupType == InboxMessageGroupType.All)
                {
                    result = await conn.Table<DBInboxMessage>().Where(m => m.IsRead == false).CountAsync();
                }
                else
                {
                    result = await conn.Table<DBInboxMessage>().Where(m => m.IsRead == false && m.MessageGroupType == messageGroupType).CountAsync();
                }
            });

            return result;
        }

        /// <summary>
        /// Finds the row by MessageId to learn its primary key Id, then reloads it by that key with
        /// its children, recursively. Returns null when nothing matches.
        /// </summary>
        private async Task<DBInboxMessage> GetInboxMessageAsync(SQLiteAsyncConnection conn, string messageId)
        {
            var inboxMessage = await conn.Table<DBInboxMessage>().Where(m => m.MessageId == messageId).FirstOrDefaultAsync();
            if (inboxMessage != null)
            {
                inboxMessage = await conn.GetWithChildrenAsync<DBInboxMessage>(inboxMessage.Id, true);
            }

            return inboxMessage;
        }

        private async Task<List<DBInboxMessage>> GetInboxMessagesAsync(SQLiteAsyncConnection conn, InboxMessageGroupType inboxMessageGroupType)
        {
            string messageGroupType = ToString(inboxMessageGroupType);
            if (inboxMessageGroupType == InboxMessageGroupType.All)
            {
                return await conn.GetAllWithChildrenAsync<DBInboxMessage>(recursive: true);
            } else
            {
                // Here the group filter is passed to the query instead of being applied in memory
                // afterwards, as the public list method does.
                return await conn.GetAllWithChildrenAsync<DBInboxMessage>(m => m.MessageGroupType == messageGroupType, recursive: true);
            }
        }

        /// <summary>
        /// Every connection for this repository comes from DatabaseService, called with
        /// DBInboxMessageParameter and DBInboxMessage as type arguments.
        /// </summary>
        protected override async Task ExecuteAsync(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            await DatabaseService.ExecuteAsync<DBInboxMessageParameter, DBInboxMessage>(asyncAction);
        }
    }
}
