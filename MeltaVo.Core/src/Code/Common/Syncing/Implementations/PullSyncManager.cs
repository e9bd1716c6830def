using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Syncing.Implementations
{
    /// <summary>
    /// Runs Sync on every registered service that implements IPullSyncable. The services are looked
    /// up on the first sync, because they are registered after this manager is created.
    /// </summary>
    public class PullSyncManager : IPullSyncManager
    {
        private readonly List<Type> _serviceTypes;
        private readonly object _lock = new object();
        private ConcurrentBag<IPullSyncable> _syncables;

        public PullSyncManager(List<Type> serviceTypes)
        {
            _serviceTypes = serviceTypes ?? new List<Type>();
        }

        public ConcurrentBag<IPullSyncable> Syncables
        {
            get
            {
                lock (_lock)
                {
                    return _syncables ??= new ConcurrentBag<IPullSyncable>(SyncableResolver.Resolve<IPullSyncable>(_serviceTypes));
                }
            }
        }

        /// <summary>
        /// Every syncable runs even when an earlier one fails; the result is true only when all of
        /// them succeeded.
        /// </summary>
        public async Task<bool> Sync()
        {
            var success = true;
            foreach (var syncable in Syncables)
            {
                try
                {
                    success &= await syncable.Sync();
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace(nameof(PullSyncManager), $"Sync of {syncable.GetType().Name} failed", e);
                    success = false;
                }
            }

            return success;
        }
    }
}
