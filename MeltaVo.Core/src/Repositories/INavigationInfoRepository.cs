/*
 * Stores navigation info as strings under string keys and loads it back by key.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Repositories
{
    public interface INavigationInfoRepository
    {
        Task InsertAsync(string key, string info);

        Task<string> LoadAsync(string key);
    }
}
