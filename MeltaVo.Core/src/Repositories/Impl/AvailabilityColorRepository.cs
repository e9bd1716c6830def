/*
 * Stores availability color schemes as a snapshot that is replaced as a whole. InsertAllAsync
 * empties the table before inserting the given list, and GetAllAsync reads every row back; both
 * run their SQLite work through the base class's ExecuteAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Availability;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class AvailabilityColorRepository: BaseRepository<AvailabilityColorScheme>, IAvailabilityColorRepository
    {
        public async Task InsertAllAsync(List<AvailabilityColorScheme> availabilityColorSchemes)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<AvailabilityColorScheme>();
                // The true argument runs the batch insert in a transaction, and because the table
                // was just emptied, it ends up holding only the supplied schemes.
                await conn.InsertAllAsync(availabilityColorSchemes, true);
            });
        }

        public async Task<List<AvailabilityColorScheme>> GetAllAsync()
        {
            var result = new List<AvailabilityColorScheme>();
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<AvailabilityColorScheme>()
                    .ToListAsync();
            });

            return result;
        }
    }
}
