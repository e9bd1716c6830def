/*
 * Stores and loads availability color schemes as a whole list; clearing them goes through the
 * inherited DeleteAllAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Availability;

namespace MeltaVo.Core.Repositories
{
    public interface IAvailabilityColorRepository : IBaseRepository
    {
        Task InsertAllAsync(List<AvailabilityColorScheme> availabilityColorSchemes);

        Task<List<AvailabilityColorScheme>> GetAllAsync();
    }
}
