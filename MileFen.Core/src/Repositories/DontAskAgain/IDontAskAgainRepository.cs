/*
 * Async per-key don't-ask-again flags: read one, or set one by key.
 */
using System.Threading.Tasks;

namespace MileFen.Core.Repositories.DontAskAgain;

public interface IDontAskAgainRepository
{
    Task<bool> GetDontAskAgainForKey(string key);
    Task SetDontAskAgainForKey(string key);
}
