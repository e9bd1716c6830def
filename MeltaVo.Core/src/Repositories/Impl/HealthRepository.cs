/*
 * Holds the latest health message: InsertNewAsync clears the table before inserting, so
 * GetMessageAsync returns that message, or null when none was stored. Both members are explicit
 * interface implementations, reachable only through IHealthRepository.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Health.Common.Entities;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class HealthRepository : BaseRepository<HealthMessage>, IHealthRepository
    {
        async Task<HealthMessage> IHealthRepository.GetMessageAsync()
        {
            HealthMessage result = null;
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<HealthMessage>()
                    .FirstOrDefaultAsync();
            });

            return result;
        }

        async Task IHealthRepository.InsertNewAsync(HealthMessage message)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<HealthMessage>();
                await conn.InsertAsync(message);
            });
        }
    }
}
