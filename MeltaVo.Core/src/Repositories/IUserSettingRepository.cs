/*
 * Stores user settings looked up by string key, deletes single entries, and reports whether stored
 * settings are out of sync.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface IUserSettingRepository : IBaseRepository
    {
        Task InsertAsync(UserSetting setting);

        Task DeleteAsync(UserSetting entry);

        Task<UserSetting> GetSettingAsync(string key);

        Task<bool> IsOutOfSyncAsync();
    }
}
