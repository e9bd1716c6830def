/*
 * Stores and reloads schedule week entities as a list, without the IBaseRepository delete-all
 * contract.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Schedule.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface IScheduleRepository
    {
        Task StoreWeekEntities(List<WeekEntity> weekEntities);

        Task<List<WeekEntity>> GetStoredWeekEntities();
    }
}
