/*
 * Records app versions one at a time and returns the whole recorded version history.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model;

namespace MeltaVo.Core.Repositories
{
    public interface IVersionHistoryRepository : IBaseRepository
    {
        Task<List<AppVersion>> GetVersionHistoryAsync();

        Task AddVersionAsync(AppVersion version);
    }
}
