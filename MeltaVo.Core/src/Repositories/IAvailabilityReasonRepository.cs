/*
 * Stores and loads availability reasons in bulk; clearing them goes through the inherited
 * DeleteAllAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Availability;

namespace MeltaVo.Core.Repositories
{
    public interface IAvailabilityReasonRepository : IBaseRepository
    {
        Task InsertAllAsync(List<AvailabilityReason> availabilityReasons);

        Task<List<AvailabilityReason>> GetAllAsync();
    }
}
