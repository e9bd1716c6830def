using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Syncing.Implementations
{
    /// <summary>
    /// Runs Sync on every registered service that implements IPushSyncable. The services are looked
    /// up on the first sync, because they are registered after this manager is created.
    /// </summary>
    public class PushSyncManager : IPushSyncManager
    {
        private readonly List<Type> _serviceTypes;
        private readonly object _lock = new object();
        private ConcurrentBag<IPushSyncable> _syncables;

        public PushSyncManager(List<Type> serviceTypes)
        {
            _serviceTypes = serviceTypes ?? new List<Type>();
        }

        public ConcurrentBag<IPushSyncable> Syncables
        {
            get
            {
                lock (_lock)
                {
                    return _syncables ??= new ConcurrentBag<IPushSyncable>(SyncableResolver.Resolve<IPushSyncable>(_serviceTypes));
                }
            }
        }

        /// <summary>
        /// Every syncable runs even when an earlier one fails; the result is true only when all of
        /// them succeeded.
        /// </summary>
        public async Task<bool> Sync(CancellationToken? cancellationToken)
        {
            var success = true;
            foreach (var syncable in Syncables)
            {
                if (cancellationToken?.IsCancellationRequested == true)
                {
                    return false;
                }

                try
                {
                    success &= await syncable.Sync();
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace(nameof(PushSyncManager), $"Sync of {syncable.GetType().Name} failed", e);
                    success = false;
                }
            }

            return success;
        }
    }
}
