/*
 * Base for services that can clear their cache and refill it asynchronously.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Services
{
    public abstract class AbstractCacheable
    {
        public abstract void ResetCache();

        public abstract Task UpdateCacheAsync();
    }
}
