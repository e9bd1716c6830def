/*
 * Caches promotion messages as a set that is replaced as a whole: InsertAllAsync clears the table
 * and inserts each message, and GetAllMessagesAsync returns every stored message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Promotion;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class PromotionMessageRepository : BaseRepository<PromotionMessage>, IPromotionMessageRepository
    {
        async Task<List<PromotionMessage>> IPromotionMessageRepository.GetAllMessagesAsync()
        {
            List<PromotionMessage> result = new List<PromotionMessage>();
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<PromotionMessage>()
                    .ToListAsync();
            });

            return result;
        }

        async Task IPromotionMessageRepository.InsertAllAsync(List<PromotionMessage> messages)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<PromotionMessage>();
                // Rows are inserted one call at a time rather than as a batch, and a null list
                // throws here after the table has already been emptied.
                foreach (var message in messages)
                {
                    await conn.InsertAsync(message);
                }
            });
        }
    }
}
