/*
 * Saves and restores schedule weeks with their shift children as one snapshot. StoreWeekEntities
 * clears both tables and inserts the given weeks recursively, and GetStoredWeekEntities loads all
 * weeks with children, ordered by year and week. ExecuteAsync passes both entity types to the
 * database service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using MeltaVo.Core.Code.Schedule.Entities;
using SQLiteNetExtensionsAsync.Extensions;

namespace MeltaVo.Core.Repositories.Impl
{
    public class ScheduleRepository : BaseRepository<WeekEntity>, IScheduleRepository
    {
        public async Task StoreWeekEntities(List<WeekEntity> weekEntities)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<ShiftEntity>();
                await conn.DeleteAllAsync<WeekEntity>();

                // This check comes after the deletes, so a null or empty list still leaves both
                // tables cleared.
                if (weekEntities == null || weekEntities.Count == 0)
                    return;

                await conn.InsertAllWithChildrenAsync(weekEntities, recursive: true);
            });
        }

        public async Task<List<WeekEntity>> GetStoredWeekEntities()
        {
            var result = new List<WeekEntity>();
            await ExecuteAsync(async conn =>
            {
                var weekEntities = await conn.GetAllWithChildrenAsync<WeekEntity>();
                result = weekEntities.OrderBy(x => x.Year).ThenBy(x => x.Week).ToList();
            });

            return result;
        }

        protected override async Task ExecuteAsync(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            await DatabaseService.ExecuteAsync<ShiftEntity, WeekEntity>(asyncAction);
        }
    }
}
