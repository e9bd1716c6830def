/*
 * Records which internal messages have been hidden, using the MessageType column as the message
 * identifier. Marking a message inserts a hidden row for an unknown id, or sets Hide on the first
 * existing row. The check reports a message as hidden only when a row exists with Hide set.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class InternalMessageRepository : BaseRepository<InternalMessage>, IInternalMessageRepository
    {
        async Task IInternalMessageRepository.MarkMessageAsHidedAsync(string messageId)
        {
            await ExecuteAsync(async conn =>
            {
                var message = await conn
                    .Table<InternalMessage>()
                    .Where(m => m.MessageType == messageId)
                    .FirstOrDefaultAsync();

                // When no row exists for this id, one is created already hidden, so no separate
                // insert step is needed.
                if (message == null)
                {
                    await conn.InsertAsync(new InternalMessage
                    {
                        MessageType = messageId,
                        Hide = true
                    });
                }
                else
                {
                    message.Hide = true;
                    await conn.UpdateAsync(message);
                }
            });
        }

        async Task<bool> IInternalMessageRepository.IsHideAsync(string messageId)
        {
            InternalMessage message = null;
            await ExecuteAsync(async conn =>
            {
                message = await conn
                    .Table<InternalMessage>()
                    .Where(m => m.MessageType == messageId)
                    .FirstOrDefaultAsync();
            });

            // An unknown id counts as not hidden.
            return message != null && message.Hide;
        }
    }
}
