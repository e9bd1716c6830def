/*
 * Keeps a list of app versions in a local table, returns them with the highest major number first,
 * and adds a version only when its major, minor and micro triple is not already stored.
 */
using MeltaVo.Core.Model;
using MeltaVo.Core.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.Repositories.Impl
{
    public class VersionHistoryRepository : BaseRepository<AppVersion>, IVersionHistoryRepository
    {
        public async Task<List<AppVersion>> GetVersionHistoryAsync()
        {
            var history = new List<AppVersion>();
            await ExecuteAsync(async conn =>
            {
                // Sorted on MajorNr only, so this query sets no order among rows that share a
                // major number.
                history = await conn.Table<AppVersion>().OrderByDescending(v => v.MajorNr).ToListAsync();
            });
            return history;
        }

        public async Task AddVersionAsync(AppVersion version)
        {
            await ExecuteAsync(async conn =>
            {
                // All three numbers must match for a row to count as existing, so 2.1.0 and 2.1.1
                // are stored as separate rows.
                var existingVersion = await conn.Table<AppVersion>().Where(v => v.MajorNr == version.MajorNr && v.MinorNr == version.MinorNr && v.MicroNr == version.MicroNr).FirstOrDefaultAsync();
                if (existingVersion == null)
                {
                    await conn.InsertAsync(version);
                }
            });
        }
    }
}
