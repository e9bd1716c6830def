using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Plugins.Timers;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Syncing.Implementations
{
    /// <summary>
    /// Runs the pull sync every 60 seconds while started (the services decide themselves whether
    /// their data is due), and on demand. Sync (also the timer tick) is skipped while a sync runs;
    /// ForceSync waits for it and then syncs again. The sync manager and the timer are resolved on
    /// first use, because this manager is created before they are registered.
    /// </summary>
    public class PullSyncTimerManager : IPullSyncTimerManager
    {
        private const double _interval = 60000;

        private readonly AsyncLock _syncLock = new AsyncLock();
        private ITimer _syncTimer;
        private int _runningSyncs;

        private ITimer SyncTimer => _syncTimer ??= DependencyUtils.Resolve<ITimerFactory>().Create();

        public Task Sync() => RunSyncAsync(skipIfRunning: true);

        public Task ForceSync() => RunSyncAsync(skipIfRunning: false);

        public void StartSyncingLoop()
        {
            if (SyncTimer.IsRunning)
            {
                return;
            }

            SyncTimer.SetInterval(_interval);
            SyncTimer.Elapsed += OnSyncTimerElapsed;
            SyncTimer.Start();
        }

        public void StopSyncingLoop()
        {
            if (_syncTimer == null || !_syncTimer.IsRunning)
            {
                return;
            }

            _syncTimer.Stop();
            _syncTimer.Elapsed -= OnSyncTimerElapsed;
        }

        private async Task RunSyncAsync(bool skipIfRunning)
        {
            if (skipIfRunning && System.Threading.Volatile.Read(ref _runningSyncs) > 0)
            {
                return;
            }

            System.Threading.Interlocked.Increment(ref _runningSyncs);
            try
            {
                using (await _syncLock.LockAsync())
                {
                    await DependencyUtils.Resolve<IPullSyncManager>().Sync();
                }
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace(nameof(PullSyncTimerManager), "Pull sync failed", e);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _runningSyncs);
            }
        }

        private async void OnSyncTimerElapsed(object sender, EventArgs e)
        {
            await RunSyncAsync(skipIfRunning: true);
        }
    }
}
