/*
 * Reads and updates the stored Go registration status; the update reports its outcome as a bool.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface IGoRegistrationRepository : IBaseRepository
    {
        Task<GoRegistrationStatus> GetGoRegistrationStatusAsync();

        Task<bool> UpdateGoRegistrationStatusAsync(GoRegistrationStatus status);
    }
}
