/*
 * Persists availability weeks together with their related child records, keyed by year and week
 * number. InsertOrUpdateAsync replaces any stored week with the same year and week by deleting it
 * and inserting the new object graph, stamped with the current time. Reads go through a private
 * helper that first finds the flat week row and then reloads it with children. GetAllAsync returns
 * all weeks in chronological order.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Core.Model.Entities.Availability;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using MileFen.Core.Extensions;
using System;

namespace MeltaVo.Core.Repositories.Impl
{
    public class AvailabilityWeekRepository : BaseRepository<AvailabilityWeek>, IAvailabilityWeekRepository
    {
        public async Task InsertOrUpdateAsync(AvailabilityWeek availabilityWeek)
        {
            await ExecuteAsync(async conn =>
            {
                var currentWeek = await GetAvailabilityWeekAsync(conn, availabilityWeek.Year, availabilityWeek.Week);
                if (currentWeek != null)
                {
                    // The recursive flag extends the delete to the old week's related children
                    // before the replacement graph is inserted.
                    await conn.DeleteAsync(currentWeek, true);
                }

                availabilityWeek.LastUpdateDate = DateTime.Now.ToUnixTime();
                await conn.InsertWithChildrenAsync(availabilityWeek, true);
            });
        }

        public async Task<AvailabilityWeek> GetAvailabilityWeekAsync(long year, long week)
        {
            AvailabilityWeek result = null;
            await ExecuteAsync(async conn =>
            {
                result = await GetAvailabilityWeekAsync(conn, year, week);
            });

            return result;
        }

        private async Task<AvailabilityWeek> GetAvailabilityWeekAsync(SQLiteAsyncConnection conn, long year, long week)
        {
            var avWeek = await conn
                .Table<AvailabilityWeek>()
                .Where( w => w.Year == year && w.Week == week)
                .FirstOrDefaultAsync();

            // The filtered query yields only the flat row, so GetWithChildrenAsync reloads it by
            // Id with relationships filled recursively; the result is null when no week matches.
            return avWeek == null ? null : await conn.GetWithChildrenAsync<AvailabilityWeek>(avWeek.Id, true);
        }

        public async Task<List<AvailabilityWeek>> GetAllAsync()
        {
            var result = new List<AvailabilityWeek>();
            await ExecuteAsync(async conn =>
            {
                var avenabilityWeeks = await conn.GetAllWithChildrenAsync<AvailabilityWeek>(null, true);
                // Sorted by Year, then Week, so year 1 week 52 comes before year 2 week 1.
                result = avenabilityWeeks.OrderBy(x => x.Year).ThenBy(x => x.Week).ToList();
            });

            return result;
        }

        protected override async Task ExecuteAsync(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            // Passes every availability entity type instead of the single T that the base class
            // passes.
            await DatabaseService.ExecuteAsync<AvailabilityInfo, AvailabilityInterval, AvailabilitySpecialDay, AvailabilityDay, AvailabilityWeek>(asyncAction);
        }
    }
}
