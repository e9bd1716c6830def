/*
 * Stores the home message list as a whole together with its related child objects, using
 * SQLite-Net Extensions' recursive read, write and delete calls. A save replaces the table's rows,
 * and each single deletion first reloads the message with its children so the recursive delete is
 * given them. Every operation goes through an ExecuteAsync override that passes
 * DBHomeMessageParameter and DBHomeMessage as type arguments to DatabaseService.
 */
using MeltaVo.Core.Model.Entities.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLiteNetExtensionsAsync.Extensions;
using SQLite;
using MeltaVo.Core.Repositories.Messages;

namespace MeltaVo.Core.Repositories.Impl.Messages
{
    public class HomeMessageRepository : BaseRepository<DBHomeMessage>, IHomeMessageRepository
    {

        public async Task<List<DBHomeMessage>> GetAllHomeMessagesAsync()
        {
            List<DBHomeMessage> result = new List<DBHomeMessage>();

            await ExecuteAsync(async conn =>
            {
                // A null filter reads every row, and true loads child relationships recursively.
                result = await conn.GetAllWithChildrenAsync<DBHomeMessage>(null, true);
            });

            return result;
        }

        public async Task InsertHomeMessagesAsync(List<DBHomeMessage> messages)
        {
            await ExecuteAsync(async conn =>
            {
                // Clearing first makes the stored messages match the given list, so a message
                // absent from the new list is not kept from an earlier save.
                await conn.DeleteAllAsync<DBHomeMessage>();
                await conn.InsertOrReplaceAllWithChildrenAsync(messages, true);
            });
        }

        public async Task DeleteHomeMessageAsync(string messageId)
        {
            await ExecuteAsync(async conn =>
            {
                var homeMessage = await GetHomeMessageAsync(conn, messageId);
                if (homeMessage != null)
                    await conn.DeleteAsync(homeMessage, true);
            });
        }

        public async Task DeleteHomeMessagesAsync(List<string> messageIds)
        {
            await ExecuteAsync(async conn =>
            {

                foreach (var id in messageIds)
                {
                    var homeMessage = await GetHomeMessageAsync(conn, id);
                    if (homeMessage != null)
                        await conn.DeleteAsync(homeMessage, true);
                }
            });
        }

        private async Task<DBHomeMessage> GetHomeMessageAsync(SQLiteAsyncConnection conn, string messageId)
        {
            // Looks up by MessageId, then reloads by the primary key Id because
            // GetWithChildrenAsync works by key and fills in the children that the recursive
            // DeleteAsync call then receives.
            var homeMessage = await conn.Table<DBHomeMessage>().Where(m => m.MessageId == messageId).FirstOrDefaultAsync();
            if (homeMessage != null)
                homeMessage = await conn.GetWithChildrenAsync<DBHomeMessage>(homeMessage.Id, true);
            return homeMessage;
        }

        protected override async Task ExecuteAsync(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            await DatabaseService.ExecuteAsync<DBHomeMessageParameter, DBHomeMessage>(asyncAction);
        }
    }
}
