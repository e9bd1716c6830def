/*
 * Common base for repositories, giving each a DeleteAllAsync to clear its stored data.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Repositories
{
    public interface IBaseRepository
    {
        Task DeleteAllAsync();
    }
}
