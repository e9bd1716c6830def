/*
 * Push sync contracts mirroring the pull ones, except that the manager's and timer's Sync take a
 * nullable CancellationToken and the timer has no forced sync.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Syncing.Interfaces
{
    public interface IPushSyncManager
    {
        ConcurrentBag<IPushSyncable> Syncables { get; }
        Task<bool> Sync(CancellationToken? cancellationToken);
    }

    public interface IPushSyncTimerManager
    {
        Task Sync(CancellationToken? cancellationToken);
        void StartSyncingLoop();
        void StopSyncingLoop();
    }

    public interface IPushSyncable
    {
        Task<bool> Sync();
    }
}
