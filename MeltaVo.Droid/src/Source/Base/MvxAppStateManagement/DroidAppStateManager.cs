/*
 * Keeps the app's foreground/background state across its activities and turns each change into
 * sync and navigation side effects. Two private SharedPreferences files are used: one holds an
 * instance count per activity type, the other holds the foreground flag and the identifier of the
 * shown activity. The foreground flag and the shown activity are also cached in fields, read from
 * the file on first access and written back on background tasks. UpdateAppState copies the plain
 * IsAnyActivityVisible property into IsAppInForeground. A change of that value starts the sync
 * timer loops when the app comes to the foreground, and stops them and schedules WorkManager
 * background sync when it goes to the background.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using AndroidX.Work;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Workers.BackgroundSyncWorker;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Base.MvxAppStateManagement
{

    /// <summary>
    /// Both SharedPreferences file names are derived from one identifier, so two managers with
    /// different identifiers keep separate state.
    /// </summary>
    public class DroidAppStateManager : IAppStateManager
    {
        /// <summary>
        /// Suffixes appended to the identifier to name the two preference files; the app-state
        /// suffix has no separator, unlike the instances one.
        /// </summary>
        const string AppStateFileAppendix = "APPST";
        const string InstancesFileAppendix = "_INST";
        /// <summary>
        /// Keys inside the app-state file: a boolean for the foreground flag and a string for the
        /// shown activity's hash code.
        /// </summary>
        const string AppStateKey = "AppState";
        const string ShownActivityKey = "ShownActivity";

        readonly Context mContext;

        /// <summary>
        /// Name of the preference file that maps each activity-type key to its live instance count.
        /// </summary>
        readonly string mInstanceSharedPrefs;
        /// <summary>
        ///  Each time a activity is started/visible and/or stopped/invisible, the mAppStateSharedPrefs are adapted.
        /// </summary>
        readonly string mAppStateSharedPrefs;

        /// <summary>
        /// Each cached value has a matching "Set" flag, so the preference file is read at most once
        /// until the setter or SetShownActivity fills the cache.
        /// </summary>
        bool _isAppInForegroundSet;
        bool _isAppInForeground;

        bool _shownActivitySet;
        string _shownActivity;

        ICustomNavigationService _customNavigationService;
        /// <summary>
        /// Resolved lazily on first use rather than in the constructor; if resolution returns null,
        /// the next access tries again.
        /// </summary>
        protected ICustomNavigationService CustomNavigationService
        {
            get
            {
                if (_customNavigationService == null)
                {
                    _customNavigationService = DependencyUtils.Resolve<ICustomNavigationService>();
                }
                return _customNavigationService;
            }
        }

        public DroidAppStateManager()
                    : this(global::Android.App.Application.Context)
        {
        }

        /// <summary>
        /// With the default identifier the files are named "&lt;package&gt;_InstanceMemory_INST"
        /// and "&lt;package&gt;_InstanceMemoryAPPST".
        /// </summary>
        public DroidAppStateManager(Context context)
            : this(context, global::Android.App.Application.Context.PackageName + "_InstanceMemory")
        {
        }

        /// <summary>
        /// Guards the timer loops so repeated transitions in the same direction do not start or
        /// stop them twice.
        /// </summary>
        bool _serviceIsRunning = false;

        public DroidAppStateManager(Context context, string identifier)
        {
            mContext = context;

            mInstanceSharedPrefs = identifier + InstancesFileAppendix;
            mAppStateSharedPrefs = identifier + AppStateFileAppendix;

            // Both preference files are cleared on background tasks at construction, so values
            // from an earlier process fall back to their defaults once the clears finish.
            Reset();
        }

        /// <summary>
        /// Increments the stored count for the activity's type, not for the single instance: a
        /// second live instance of the same type moves 1 to 2.
        /// </summary>
        public void RegisterInstance(Activity instance)
        {
            ISharedPreferences prefs = mContext.GetSharedPreferences(mInstanceSharedPrefs, FileCreationMode.Private);
            string activityTypeIdentifier = GetActivityTypeIdentifier(instance);
            // A type with no entry yet counts as 0, so its first registration reports 0 -> 1.
            int oldCount = prefs.GetInt(activityTypeIdentifier, 0);
            int newCount = oldCount + 1;

            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutInt(activityTypeIdentifier, newCount);
            // Commit writes synchronously, so the new count is stored before InstanceCountChanged
            // is raised.
            editor.Commit();

            RaiseInstanceCountChanged(instance.GetType(), oldCount, newCount);
        }

        /// <summary>
        /// Is called by each activity when it gets destroyed.
        /// </summary>
        public void UnregisterInstance(Activity instance)
        {
            ISharedPreferences prefs = mContext.GetSharedPreferences(mInstanceSharedPrefs, FileCreationMode.Private);
            string activityTypeIdentifier = GetActivityTypeIdentifier(instance);
            int oldCount = prefs.GetInt(activityTypeIdentifier, 0);
            // The count is clamped at zero: unregistering a type whose count is already 0 stores 0
            // and still raises the event with 0 -> 0.
            int newCount = oldCount == 0 ? 0 : oldCount - 1;

            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutInt(activityTypeIdentifier, newCount);
            editor.Commit();

            RaiseInstanceCountChanged(instance.GetType(), oldCount, newCount);
        }


        void RaiseInstanceCountChanged(Type activityType, int oldInstanceCount, int newInstanceCount)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot make the invocation null.
            EventHandler<InstanceCountEventArgs> handler = InstanceCountChanged;

            if (handler != null)
            {
                var eventArgs = new InstanceCountEventArgs(activityType, oldInstanceCount, newInstanceCount);
                handler(this, eventArgs);
            }
        }

        public event EventHandler<InstanceCountEventArgs> InstanceCountChanged;

        /// <summary>
        /// Indicated whether the application is in foreground or background.
        /// </summary>
        public bool IsAnyActivityVisible { get; set; }

        /// <summary>
        /// The getter falls back to the preference file only while no value has been cached in this
        /// process.
        /// </summary>
        public bool IsAppInForeground
        {
            get
            {
                if (_isAppInForegroundSet)
                {
                    return _isAppInForeground;
                }

                ISharedPreferences prefs = mContext.GetSharedPreferences(mAppStateSharedPrefs, FileCreationMode.Private);
                // With no stored value, for example right after ClearAppState, the app counts as
                // being in the foreground.
                _isAppInForeground = prefs.GetBoolean(AppStateKey, true);
                _isAppInForegroundSet = true;

                return _isAppInForeground;
            }
            set
            {
                // The change is judged against the cached field, and transition side effects run
                // only on a change; the persisted write happens on every set.
                bool changed = !(_isAppInForeground == value);
                _isAppInForeground = value;
                _isAppInForegroundSet = true;

                if (changed)
                {
                    RaiseAppMoved(value);
                }

                // Put new state into SharedPrefs
                Task.Factory.StartNew(() =>
                {
                    ISharedPreferences prefs = mContext.GetSharedPreferences(mAppStateSharedPrefs, FileCreationMode.Private);
                    ISharedPreferencesEditor editor = prefs.Edit();
                    // The lambda captures the value passed to this setter, so the background write
                    // stores exactly that value.
                    editor.PutBoolean(AppStateKey, value);
                    editor.Commit();
                });
            }
        }

        /// <summary>
        /// Sets the activity that is shown to the given Activity.
        /// </summary>
        /// <param name="instance">Instance of the activity that is shown.</param>
        public void SetShownActivity(Activity instance)
        {
            // The identifier is the instance's hash code, so two instances of the same activity
            // type are told apart, unlike the per-type instance counts.
            _shownActivity = instance.GetHashCode().ToString();
            _shownActivitySet = true;

            Task.Factory.StartNew(() =>
            {
                ISharedPreferences prefs = mContext.GetSharedPreferences(mAppStateSharedPrefs, FileCreationMode.Private);
                ISharedPreferencesEditor editor = prefs.Edit();
                editor.PutString(ShownActivityKey, _shownActivity);
                editor.Commit();
            });
        }

        /// <summary>
        /// Indicates whether the given Activity is the activity that is currently shown.
        /// </summary>
        public bool IsShownActivity(Activity instance)
        {
            if (!_shownActivitySet)
            {
                ISharedPreferences prefs = mContext.GetSharedPreferences(mAppStateSharedPrefs, FileCreationMode.Private);
                // With nothing stored, the cache is set to an empty default, and the lookup is not
                // repeated.
                _shownActivity = prefs.GetString(ShownActivityKey, string.Empty);
                _shownActivitySet = true;
            }

            // The given activity's hash code is compared as a string with the cached identifier.
            return _shownActivity.Equals(instance.GetHashCode().ToString());

        }

        void RaiseAppMoved(bool toForeground)
        {
            if (toForeground)
            {
                OnAppMovedToForeground();
            }
            else
            {
                OnAppMovedToBackground();
            }
        }

        /// <summary>
        /// This is the only step that turns IsAnyActivityVisible into a transition; setting
        /// IsAnyActivityVisible alone has no side effects.
        /// </summary>
        public void UpdateAppState()
        {
            IsAppInForeground = IsAnyActivityVisible;
        }

        void OnAppMovedToForeground()
        {
            // Cancel periodic Background Sync work.
            var workManager = WorkManager.Instance;
            // Cancels every WorkManager job of the app, including the periodic background sync
            // enqueued by StartBackgroundSyncing, before the in-app timers take over.
            workManager.CancelAllWork();
            // Restart periodic Sync timers:
            if (!_serviceIsRunning)
            {
                // The flag is set before the loops start, so a second foreground transition skips
                // this block.
                _serviceIsRunning = true;
                IPullSyncTimerManager pullSyncTimerManager = DependencyUtils.Resolve<IPullSyncTimerManager>();
                IPushSyncTimerManager pushSyncTimerManager = DependencyUtils.Resolve<IPushSyncTimerManager>();
                pullSyncTimerManager.StartSyncingLoop();
                pushSyncTimerManager.StartSyncingLoop();
            }

            // Call service to notify app has moved to foreground.
            CustomNavigationService?.AppWentToForegroundAsync();

            // Publish ForegroundMessage for listening ViewModels
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new EnterForegroundMessage(this));
        }

        /// <summary>
        /// The timers are stopped, background work is scheduled and the language is stored only
        /// when the loops were running; the navigation service is notified on every background
        /// transition.
        /// </summary>
        void OnAppMovedToBackground()
        {
            // Is called only once on MovedToBackground.
            if (_serviceIsRunning)
            {
                _serviceIsRunning = false;
                // Stop periodic Sync timers.
                IPullSyncTimerManager pullSyncTimerManager = DependencyUtils.Resolve<IPullSyncTimerManager>();
                IPushSyncTimerManager pushSyncTimerManager = DependencyUtils.Resolve<IPushSyncTimerManager>();
                pullSyncTimerManager.StopSyncingLoop();
                pushSyncTimerManager.StopSyncingLoop();

                // Start background Sync work.
                StartBackgroundSyncing();

                var languageService = DependencyUtils.Resolve<Core.Services.ILanguageService>() as Core.Services.Impl.LanguageService;
                // The cast makes this a no-op when the resolved service is not the LanguageService
                // implementation.
                languageService?.StoreLanguageTypeToPreferencesForRestoringState(false);
            }
            // Call service to notify app has moved to background.
            CustomNavigationService?.AppWentToBackgroundAsync();
        }

        void StartBackgroundSyncing()
        {
            // The worker runs only while a network connection is available.
            var constraints = new Constraints { RequiredNetworkType = NetworkType.Connected };

            // Builds a request that repeats every 15 minutes.
            var workRequest = PeriodicWorkRequest.Builder.From<BackgroundSyncWorker>(TimeSpan.FromMinutes(15))
                .SetConstraints(constraints)
                .Build();

            string tag = nameof(BackgroundSyncWorker);

            // Enqueued under the unique name "BackgroundSyncWorker" with Replace, so going to the
            // background again swaps the pending request instead of adding a second one.
            WorkManager.Instance.EnqueueUniquePeriodicWork(tag, ExistingPeriodicWorkPolicy.Replace, workRequest);
        }

        /// <summary>
        /// Clears both preference files on background tasks. The in-memory caches for the
        /// foreground flag and the shown activity are not touched.
        /// </summary>
        public void Reset()
        {
            ClearInstanceHistory();
            ClearAppState();
        }

        public void ClearInstanceHistory()
        {
            Task.Factory.StartNew(() =>
            {
                ISharedPreferences prefs = mContext.GetSharedPreferences(mInstanceSharedPrefs, FileCreationMode.Private);
                ISharedPreferencesEditor editor = prefs.Edit();
                editor.Clear();
                editor.Commit();
            });
        }

        public void ClearAppState()
        {
            Task.Factory.StartNew(() =>
            {
                ISharedPreferences prefs = mContext.GetSharedPreferences(mAppStateSharedPrefs, FileCreationMode.Private);
                ISharedPreferencesEditor editor = prefs.Edit();
                editor.Clear();
                editor.Commit();
            });
        }

        string GetActivityTypeIdentifier(Activity instance)
        {
            // The key is the hash code of the activity's runtime type, so all instances of one
            // type share one counter.
            return instance.GetType().GetHashCode().ToString();
        }
    }

    /// <summary>
    /// Carries the activity type and its instance count before and after a RegisterInstance or
    /// UnregisterInstance call.
    /// </summary>
    public class InstanceCountEventArgs : EventArgs
    {
        public InstanceCountEventArgs(Type instanceType, int oldCount, int newCount)
        {
            InstanceType = instanceType;
            OldCount = oldCount;
            NewCount = newCount;
        }

        public Type InstanceType { get; private set; }
        public int OldCount { get; private set; }
        public int NewCount { get; private set; }
    }
}
