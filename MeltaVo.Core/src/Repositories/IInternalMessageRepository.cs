/*
 * Remembers by message type which internal messages were hidden and answers whether one is.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Repositories
{
    public interface IInternalMessageRepository
    {
        Task MarkMessageAsHidedAsync(string messageType);

        Task<bool> IsHideAsync(string messageType);
    }
}
