/*
 * Keeps availability reasons as a snapshot that is replaced as a whole. InsertAllAsync clears the
 * table and inserts the new list, while GetAllAsync returns all stored rows, or the initial empty
 * list if the callback never assigns one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Availability;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class AvailabilityReasonRepository: BaseRepository<AvailabilityReason>, IAvailabilityReasonRepository
    {
        public async Task InsertAllAsync(List<AvailabilityReason> availabilityReasons)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<AvailabilityReason>();
                // Passing true inserts the whole list inside one transaction.
                await conn.InsertAllAsync(availabilityReasons, true);
            });
        }

        public async Task<List<AvailabilityReason>> GetAllAsync()
        {
            var result = new List<AvailabilityReason>();
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<AvailabilityReason>()
                    .ToListAsync();
            });

            return result;
        }
    }
}
