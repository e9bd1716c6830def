/*
 * Stores a new health message and reads one back as a single HealthMessage.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Code.Health.Common.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface IHealthRepository : IBaseRepository
    {
        Task InsertNewAsync(HealthMessage message);

        Task<HealthMessage> GetMessageAsync();
    }
}
