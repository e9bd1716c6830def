/*
 * Pull sync contracts: a manager exposes its syncables in a ConcurrentBag beside a Sync call, and
 * a timer manager adds a forced sync and a loop.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Syncing.Interfaces
{
    public interface IPullSyncManager
    {
        ConcurrentBag<IPullSyncable> Syncables { get; }

        Task<bool> Sync();
    }

    public interface IPullSyncTimerManager
    {
        Task Sync();
        Task ForceSync();
        void StartSyncingLoop();
        void StopSyncingLoop();
    }

    public interface IPullSyncable
    {
        Task<bool> Sync();
    }
}
