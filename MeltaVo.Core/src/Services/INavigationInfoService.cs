/*
 * Generic store and load of navigation info of any type T under a string key.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Services
{
    public interface INavigationInfoService
    {
        Task StoreNavigationInfo<T>(string key, T navigationInfo);

        Task<T> LoadNavigationInfo<T>(string key);
    }
}
