/*
 * Keeps a table of hidden home-message markers keyed by message id, so callers can add a marker,
 * read all markers, or remove markers for one or many ids. Each step runs inside the base class's
 * ExecuteAsync with the connection it supplies, and inserts skip ids already present.
 */
using MeltaVo.Core.Model.Entities.Messages;
using MeltaVo.Core.Repositories.Messages;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.Repositories.Impl.Messages
{
    public class HomeHideDataRepository : BaseRepository<DBHomeHideData>, IHomeHideDataRepository
    {
        public async Task<List<DBHomeHideData>> GetAllHomeHideDataAsync()
        {
            // Starts as an empty list so a non-null list is returned if the lambda does not assign
            // it.
            List<DBHomeHideData> result = new List<DBHomeHideData>();

            await ExecuteAsync(async conn =>
            {
                result = await conn.Table<DBHomeHideData>().ToListAsync();
            });

            return result;
        }

        public async Task InsertHomeHideDataAsync(DBHomeHideData homeHideData)
        {
            await ExecuteAsync(async conn =>
            {
                // Only existence is checked here: an existing row is left as is and is not updated
                // with the new object's fields.
                var hideData = await conn.Table<DBHomeHideData>().Where(m => m.MessageId == homeHideData.MessageId).FirstOrDefaultAsync();
                if (hideData == null)
                    await conn.InsertAsync(homeHideData);
            });
        }

        public async Task DeleteHomeHideDataAsync(string messageId)
        {
            await ExecuteAsync(async conn =>
            {
                // Only the first row with this id is removed, and an unknown id does nothing.
                var syncData = await conn.Table<DBHomeHideData>().Where(m => m.MessageId == messageId).FirstOrDefaultAsync();
                if (syncData != null)
                {
                    await conn.DeleteAsync(syncData);
                }
            });
        }

        public async Task DeleteHomeHideDataAsync(List<string> messageIds)
        {
            await ExecuteAsync(async conn =>
            {
                // Ids are looked up one by one on the same connection, so an id given twice finds
                // nothing the second time once its row is gone.
                foreach (var id in messageIds)
                {
                    var syncData = await conn.Table<DBHomeHideData>().Where(m => m.MessageId == id).FirstOrDefaultAsync();
                    if (syncData != null)
                    {
                        await conn.DeleteAsync(syncData);
                    }
                }
            });
        }
    }
}
