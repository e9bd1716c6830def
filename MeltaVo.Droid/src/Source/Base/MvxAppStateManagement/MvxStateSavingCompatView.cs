/*
 * Base for MvvmCross activities that keeps app-wide state in an IAppStateManager and moves saved
 * instance state out of the Android bundle into an ISaveAndRestoreService store. On save, the
 * view-model state and the keys the service selects go into a RestoredData under an identifier,
 * and only that identifier and unselected keys stay in the bundle. OnCreate reads the identifier
 * back, restores the data and reloads a new view model from it. OnPause records whether a
 * configuration change is under way, so OnStop and OnDestroy leave the registration alone then.
 * Each instance also finishes on a local stop broadcast, or when a duplicate of its type appears
 * while it is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.LocalBroadcastManager.Content;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.ViewModels;
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using Java.Lang;
using Boolean = Java.Lang.Boolean;
using Integer = Java.Lang.Integer;
using String = Java.Lang.String;
using Exception = System.Exception;

namespace MeltaVo.Droid.Source.Base.MvxAppStateManagement
{

    /// <summary>
    /// Abstract class that intercepts Destroy application calls to stop app if necessary.
    /// </summary>
    public abstract class MvxStateSavingCompatView<T> : MvxActivity<T> where T : AbstractBaseViewModel
    {

        /// <summary>
        /// Bundle key holding the store identifier, which OnCreate uses to find the saved data.
        /// </summary>
        private const string _bundleKeyUniqueIdentifier = "UniqueIdentifier";

        /// <summary>
        /// Keys for the lifecycle flags written on save; ApplyInstanceState reads the first two
        /// back from RestoredData, not from the bundle.
        /// </summary>
        private const string KeyRectration = "IsBeingRecreated";
        private const string KeyInstanceRegistered = "InstanceIsRegistered";
        private const string KeyListeningForStopReceiver = "IsListeningForStopReceiver";
        private StopAllBroadcastReceiver mStopBroadcastReceiver;
        /// <summary>
        /// Set in OnCreate when the bundle carries an identifier and the service finds data; it
        /// stays null on a fresh start. Subclasses can read it after base.OnCreate.
        /// </summary>
        protected RestoredData RestoredData;
        private ISaveAndRestoreService _mSaveAndRestoreService;

        /// <summary>
        /// Resolved on first use and cached; a null result is retried on the next access, and both
        /// callers check for null.
        /// </summary>
        private ISaveAndRestoreService SaveAndRestoreService
        {
            get
            {
                if (_mSaveAndRestoreService == null)
                {
                    _mSaveAndRestoreService = DependencyUtils.Resolve<ISaveAndRestoreService>();
                }
                return _mSaveAndRestoreService;
            }
        }


        private IMvxSavedStateConverter _mMvxSavedStateConverter;

        /// <summary>
        /// Same lazy resolution; a null converter leaves the MvvmCross state out of the saved data.
        /// </summary>
        private IMvxSavedStateConverter MvxSavedStateConverter
        {
            get
            {
                if (_mMvxSavedStateConverter == null)
                {
                    _mMvxSavedStateConverter = DependencyUtils.Resolve<IMvxSavedStateConverter>();
                }
                return _mMvxSavedStateConverter;
            }
        }

        private IAnalyticsService _mAnalyticsService;
        private IAnalyticsService AnalyticsService
        {
            get
            {
                if (_mAnalyticsService == null)
                {
                    _mAnalyticsService = DependencyUtils.Resolve<IAnalyticsService>();
                }
                return _mAnalyticsService;
            }
        }

        /// <summary>
        /// mIsBeingRecreated comes from OnPause, mIsRegistered keeps one registration per instance,
        /// and mListeningForStopBroadcasts keeps receiver register and unregister calls paired.
        /// </summary>
        private bool mIsBeingRecreated = false;
        private bool mIsRegistered = false;
        private bool mListeningForStopBroadcasts = false;

        protected MvxStateSavingCompatView()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Only a bundle written by OnSaveInstanceState holds the identifier; a cold start
            // skips restoration.
            if (bundle != null && bundle.ContainsKey(_bundleKeyUniqueIdentifier))
            {
                var uniqueIdentifier = bundle.GetString(_bundleKeyUniqueIdentifier);
                if (!string.IsNullOrEmpty(uniqueIdentifier) && SaveAndRestoreService != null)
                {
                    RestoredData = SaveAndRestoreService.RestoreForIdentifier(uniqueIdentifier);
                    if (RestoredData != null)
                    {
                        if (ViewModel == null)
                        {
                            LogTrace.TaggedTrace(nameof(MvxStateSavingCompatView<T>), $"OnCreate - ViewModel is null");
                        }
                        else
                        {
                            var viewModel = (AbstractBaseViewModel) ViewModel;
                            if (viewModel != null)
                            {
                                // State is reloaded only when the view model reports itself as
                                // new; otherwise it is left untouched.
                                if (viewModel.IsNewViewModel)
                                {
                                    LogTrace.TaggedTrace("SaveAndRestoreService", "START RESTORE " + nameof(MvxStateSavingCompatView<T>));
                                    var bundleToRestore = SaveAndRestoreService.ExtractMvxBundleFromRestoredData(RestoredData);
                                    if (bundleToRestore != null)
                                    {
                                        ((MvxViewModel)ViewModel).ReloadState(bundleToRestore);
                                    }
                                }
                            }
                            else
                            {
                                LogTrace.TaggedTrace(nameof(MvxStateSavingCompatView<T>), $"OnCreate - ViewModel is not of type AbstractBaseViewModel");
                            }
                        }
                    }
                }
            }
            // Kept for the activity's whole life and removed in OnDestroy.
            if (ApplicationManager != null)
            {
                ApplicationManager.InstanceCountChanged += OnInstanceCountChanged;
            }
            // Runs after restoration because the flags are read from RestoredData.
            ApplyInstanceState(bundle);
        }

        private void ApplyInstanceState(Bundle state)
        {
            if (state == null || RestoredData == null) return;
            mIsBeingRecreated = RestoredData.GetBoolean(KeyRectration);
            // Only a configuration change keeps the old registration alive in the app state manager.
            mIsRegistered = mIsBeingRecreated && RestoredData.GetBoolean(KeyInstanceRegistered);
            // A new instance has no receiver registered yet, so it always starts listening.
            mListeningForStopBroadcasts = false;
        }

        protected override void OnStart()
        {
            base.OnStart();
            ApplicationManager.IsAppInForeground = true;
            ApplicationManager.SetShownActivity(this);
            // OnStart runs on every return to the foreground, so the flag prevents repeat
            // registration. After a configuration change, ApplyInstanceState can carry the old
            // registration over.
            if (mIsRegistered == false)
            {
                ApplicationManager.RegisterInstance(this);
                mIsRegistered = true;
            }
            StartListeningForStopBroadcast();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Written before the key loop so that, if the service selects these keys, they move to
            // the store with the rest.
            outState.PutBoolean(KeyRectration, mIsBeingRecreated);
            outState.PutBoolean(KeyInstanceRegistered, mIsRegistered);
            outState.PutBoolean(KeyListeningForStopReceiver, mListeningForStopBroadcasts);
            if (outState.IsEmpty)
            {
                return;
            }
            if (SaveAndRestoreService == null)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "NULL!");
                return;
            }
            if (outState.KeySet() != null && outState?.KeySet()?.Count > 0)
            {
                var saveData = new RestoredData();
                // manual addition of MvxBundle
                var mvxBundle = MvxSavedStateConverter?.Read(outState);
                if (mvxBundle != null)
                {
                    var dictionary = new Dictionary<string, string>();
                    foreach (var original in mvxBundle.Data)
                    {
                        dictionary.Add(original.Key, original.Value);
                    }
                    saveData.Add("MvxBundle", dictionary);
                }
                // Reverse buffers the keys into a copy before yielding, so removing keys inside
                // the loop does not disturb the enumeration.
                foreach (var key in outState.KeySet().Reverse())
                {
                    // Already captured in MvxBundle, so it is dropped without being stored again.
                    if (key.Equals("MvxSaved") == true)
                    {
                        outState.Remove(key);
                        continue;
                    }
                    if (SaveAndRestoreService.IsKeyWeWantToStore(key, _bundleKeyUniqueIdentifier))
                    {
                        var value = outState.Get(key);
                        if (value != null)
                        {
                            // Exact Java type checks pick the typed getter. Strings, booleans and
                            // integers are stored as values, and other types as the Java object
                            // from Get. Empty strings and null values are not stored, yet their
                            // keys are still removed below.
                            if (value.GetType() == typeof(String))
                            {
                                var stringValue = outState.GetString(key);
                                if (!string.IsNullOrEmpty(stringValue))
                                {
                                    saveData.Add(key, stringValue);
                                }
                            }
                            else if (value.GetType() == typeof(Boolean))
                            {
                                var booleanValue = outState.GetBoolean(key);
                                saveData.Add(key, booleanValue);
                            }
                            else if (value.GetType() == typeof(Integer))
                            {
                                var intValue = outState.GetInt(key);
                                saveData.Add(key, intValue);
                            }
                            else
                            {
                                saveData.Add(key, value);
                            }
                        }
                        outState.Remove(key);
                    }
                }
                // The identifier is the only link OnCreate has to the data just saved.
                var uniqueIdentifier = SaveAndRestoreService.GetUniqueIdentifierForType(this.GetType());
                outState.PutString(_bundleKeyUniqueIdentifier, uniqueIdentifier);
                SaveAndRestoreService.SaveForIdentifier(uniqueIdentifier, saveData);
                LogTrace.TaggedTrace("SaveAndRestoreService", "SAVED " + nameof(MvxStateSavingCompatView<T>));
            }
        }

        protected override void OnPause()
        {
            // Captured before stop and destroy, so those callbacks can tell a configuration change
            // such as rotation from a real close.
            mIsBeingRecreated = IsChangingConfigurations;
            base.OnPause();
            ApplicationManager.IsAnyActivityVisible = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            ApplicationManager.IsAnyActivityVisible = true;
        }

        protected override void OnStop()
        {
            // During a configuration change a new instance replaces this one, so the app state is
            // not updated here.
            if (mIsBeingRecreated == false)
            {
                ApplicationManager.UpdateAppState();
            }
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // Only a real close unregisters; on recreation the registration is left for the new
            // instance.
            if (mIsBeingRecreated == false)
            {
                ApplicationManager.UpdateAppState();
                ApplicationManager.UnregisterInstance(this);
                mIsRegistered = false;
            }
            // Runs in every case, since this object goes away whether or not it is recreated.
            ApplicationManager.InstanceCountChanged -= OnInstanceCountChanged;
            StopListeningForStopBroadcasts();
            base.OnDestroy();
        }

        public override void Finish()
        {
            // The flag makes the later call from OnDestroy a no-op.
            StopListeningForStopBroadcasts();
            base.Finish();
        }

        private void OnInstanceCountChanged(object sender, InstanceCountEventArgs args)
        {
            // With two instances of one type, the count reaches 2 and the one not shown asks
            // OnDoubleInstanceWillFinish, then closes; the shown one stays.
            if (args.InstanceType.Equals(GetType()) && !IsBeingPresented && args.NewCount > 1)
            {
                var result = OnDoubleInstanceWillFinish();
                if (result)
                {
                    Finish();
                }
            }
        }

        private void StartListeningForStopBroadcast()
        {
            if (mListeningForStopBroadcasts == false)
            {
                // Uses the receiver from GetStopReceiver here and when unregistering, because
                // unregistering needs the instance that was registered.
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(GetStopReceiver(), new IntentFilter(StopAllBroadcastReceiver.BroadCastIdentifier));
                mListeningForStopBroadcasts = true;
            }
        }

        private void StopListeningForStopBroadcasts()
        {
            if (mListeningForStopBroadcasts)
            {
                LocalBroadcastManager.GetInstance(this)?.UnregisterReceiver(GetStopReceiver());
                mListeningForStopBroadcasts = false;
            }
        }

        /// <summary>
        /// Created once per activity and reused.
        /// </summary>
        private StopAllBroadcastReceiver GetStopReceiver()
        {
            if (mStopBroadcastReceiver == null)
            {
                mStopBroadcastReceiver = new StopAllBroadcastReceiver(this);
            }
            return mStopBroadcastReceiver;
        }

        // Checks if a new Activity instance needs to finish or not
        protected virtual bool OnDoubleInstanceWillFinish()
        {
            // A subclass returning false keeps a hidden duplicate open.
            return true;
        }

        /// <summary>
        /// True when the manager holds this activity as the shown one, which OnStart sets.
        /// </summary>
        public bool IsBeingPresented => ApplicationManager.IsShownActivity(this);

        public override void OnBackPressed()
        {
            HandleHostBackPressed();
        }

        /// <summary>
        /// Resolved on every access, not cached.
        /// </summary>
        protected IAppStateManager ApplicationManager => DependencyUtils.Resolve<IAppStateManager>();

        protected virtual void HandleHostBackPressed()
        {
            // With entries A, B and C the count is 3, so CloseFragment pops C and reports B. With
            // one entry the activity decides whether to close; with none it finishes.
            if (SupportFragmentManager.BackStackEntryCount > 1)
            {
                CloseFragment();
                return;
            }
            if (SupportFragmentManager.BackStackEntryCount == 1)
            {
                VerifyIfFragmentOrActivityShouldClose();
                return;
            }
            Finish();
        }

        protected void ShowCloseMessage()
        {
            // Confirming pops the single remaining entry, if there is one. FinishAffinity then
            // closes this activity and those below it in the task; cancel has no action.
            var ok = new MessageOption(ViewModel.TranslatedLeaveAppOptionMessage, () =>
            {
                if (SupportFragmentManager.BackStackEntryCount == 1)
                {
                    try
                    {
                        // The fragment manager throws IllegalStateException once its state is
                        // saved; this is logged and closing goes on.
                        SupportFragmentManager.PopBackStackImmediate();
                    }
                    catch (IllegalStateException ex)
                    {
                        LogTrace.TaggedTrace("MvxAppStateManagement", "PopBackStackImmediate", ex);
                    }
                }
                FinishAffinity();
                return Task.CompletedTask;
            });
            var cancel = new MessageOption(ViewModel.StrCancel, null);
            DependencyUtils.Resolve<IAppInteraction>()?.ShowActionBox(string.Empty, ViewModel.TranslatedLeaveAppQuestionMessage, ok, cancel);
        }

        /// <summary>
        /// Subclasses return false to close without asking.
        /// </summary>
        protected virtual bool AskToCloseOnBackPress => true;

        protected virtual void OnBackStackChanged(string newFragmentName)
        {

        }

        /// <summary>
        /// Same guarded pop as in ShowCloseMessage, used before finishing without a prompt.
        /// </summary>
        private void PopBackStackImmediate()
        {
            try
            {
                SupportFragmentManager.PopBackStackImmediate();
            }
            catch (IllegalStateException ex)
            {
                LogTrace.TaggedTrace("MvxAppStateManagement", "PopBackStackImmediate", ex);
            }
        }

        private void CloseFragment()
        {
            // Index count - 2 is the entry that becomes current after the pop. PopBackStack is
            // asynchronous, so the name is read first.
            var previousEntry = SupportFragmentManager.GetBackStackEntryAt(SupportFragmentManager.BackStackEntryCount - 2);
            SupportFragmentManager.PopBackStack();
            OnBackStackChanged(previousEntry.Name);
        }

        private void VerifyIfFragmentOrActivityShouldClose()
        {
            // With fewer than two fragments, or a null one at index 1, the activity finishes.
            // Otherwise AskToCloseOnBackPress chooses between the prompt and closing at once.
            if (SupportFragmentManager.Fragments.Count < 2)
            {
                Finish();
            }
            else
            {
                var currentFragment = SupportFragmentManager.Fragments[1];
                if (currentFragment == null)
                {
                    Finish();
                }
                else if (AskToCloseOnBackPress)
                {
                    ShowCloseMessage();
                }
                else
                {
                    PopBackStackImmediate();
                    Finish();
                }
            }
        }
    }
}
