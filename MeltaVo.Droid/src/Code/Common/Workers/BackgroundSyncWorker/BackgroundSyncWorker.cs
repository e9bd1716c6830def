/*
 * Runs a push sync from WorkManager, and brings up MvvmCross first because the process may have no
 * activity at that point. DoWork initializes setup, resolves the push sync manager and calls Sync.
 * Any exception is logged, and the work still reports success.
 */
using System;
using Android.Content;
using AndroidX.Work;
using MvvmCross.Platforms.Android.Core;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Code.Common.Workers.BackgroundSyncWorker
{
    /// <summary>
    /// Runs a push sync in the background and sets up MvvmCross first, since the worker can start
    /// with no activity.
    /// </summary>
    public class BackgroundSyncWorker : Worker
    {
        public BackgroundSyncWorker(Context context, WorkerParameters workerParameters) : base(context,
            workerParameters)
        {
        }

        public override ListenableWorker.Result DoWork()
        {
            try
            {
                // When the application context is not an Application, nothing runs, but success is
                // still returned.
                if (Android.App.Application.Context is Android.App.Application app)
                {
                    var mvxAndroidSetup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(app);
                    // Dependencies can only be resolved once setup has run.
                    mvxAndroidSetup.EnsureInitialized();
                    
                    var pushSyncManager = DependencyUtils.Resolve<IPushSyncTimerManager>();
                    if (pushSyncManager != null)
                    {
                        pushSyncManager.Sync(null);
                    }
                    else
                    {
                        LogTrace.TaggedTrace("BackgroundSyncWorker", "pushSyncManager is null in DoWork()");
                    }
                }
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace("BackgroundSyncWorker", ex.StackTrace);
            }                

            // Success is returned on every path, including a thrown exception or a missing
            // manager, so WorkManager does not retry this run.
            return ListenableWorker.Result.InvokeSuccess();
        }
    }
}
