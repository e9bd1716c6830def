/*
 * Persists availability weeks one at a time by insert-or-update, looks one up by year and week
 * number, and lists them all.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Availability;

namespace MeltaVo.Core.Repositories
{
    public interface IAvailabilityWeekRepository : IBaseRepository
    {
        Task InsertOrUpdateAsync(AvailabilityWeek availabilityWeek);

        Task<AvailabilityWeek> GetAvailabilityWeekAsync(long year, long week);

        Task<List<AvailabilityWeek>> GetAllAsync();
    }
}
