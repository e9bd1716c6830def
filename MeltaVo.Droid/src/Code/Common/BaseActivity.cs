/*
 * Base MvvmCross activity that links each screen to app-wide state and keeps its saved state
 * outside the Android bundle. OnStart marks the app foreground and registers the instance once
 * with the app state manager. OnPause records whether a configuration change is under way, so that
 * OnStop and OnDestroy leave state and registration to the recreated instance. OnSaveInstanceState
 * moves selected bundle entries and the view model state into a RestoredData held by the
 * save-and-restore service, and leaves an identifier in the bundle that OnCreate uses to read it
 * back. Between resume and pause the activity listens for push notifications and for local alert
 * and action-message broadcasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.View;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Plugin.CurrentActivity;
using Plugin.PushNotification;
using MileFen.Core.Resources.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Navigation.Extensions;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Code.Common.TransparentStatusBar;
using MeltaVo.Droid.Source.Base.MvxAppStateManagement;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Views;

namespace MeltaVo.Droid.Code.Common
{
    [MvxActivityPresentation]
    public class BaseActivity<TViewModel> : MvxActivity<TViewModel>, IOverlayLoaderBackPressHandlingView where TViewModel : BaseViewModel

    {
        private const string _bundleKeyUniqueIdentifier = "UniqueIdentifier";

        private bool _loadingReceiverRegistered;
        /// <summary>
        /// Set and cleared by the action-message receiver's events; while it is true and the
        /// receiver exists, OnBackPressed ignores the back press.
        /// </summary>
        private bool _actionMessageShown = false;
        /// <summary>
        /// Copied from IsChangingConfigurations in OnPause. When true, OnStop and OnDestroy leave
        /// the app state manager untouched so the recreated instance takes over. It is written to
        /// the saved state and read back in ApplyInstanceState.
        /// </summary>
        private bool _isActivityBeingRecreated;
        /// <summary>
        /// Guards against registering the same instance with the app state manager more than once;
        /// it is saved with the instance state, but a recreated instance keeps it only after a
        /// configuration change, whose old instance stays registered.
        /// </summary>
        private bool _isRegisteredToAppStateManager;

        /// <summary>
        /// Protected so subclasses can see whether the alert receiver is registered and whether its
        /// alert is on screen; both are kept up to date by the register methods and alert handlers
        /// below.
        /// </summary>
        protected bool _notificationAlertBroadcastListenerRegistered = false;
        protected bool _notificationAlertShown = false;

        /// <summary>
        /// True while the action-message receiver is registered with the local broadcast manager.
        /// It stays true when unregistering is skipped for a native dialog, which stops OnResume
        /// from registering the receiver a second time.
        /// </summary>
        public bool ActionMessageBroadcastListenerRegistered = false;

        /// <summary>
        /// Created on the first registration and reused across later pauses and resumes, so the
        /// same receiver object is registered and unregistered.
        /// </summary>
        private InteractionActionMessageReceiver _actionMessageBroadcastReceiver;
        /// <summary>
        /// Set by MakeStatusBarTransparent so that OnDestroy removes the insets listener only from
        /// activities that attached one.
        /// </summary>
        private bool _madeStatusBarTransparent;
        /// <summary>
        /// The window's content frame, captured in OnCreate; MakeStatusBarTransparent does nothing
        /// while this is null.
        /// </summary>
        private View _rootContentView;
        /// <summary>
        /// Data read back from the save-and-restore service in OnCreate; null when the bundle has
        /// no identifier or the service returned nothing. It is protected, so subclasses can read
        /// entries that OnSaveInstanceState moved out of the bundle.
        /// </summary>
        protected RestoredData RestoredData;

        #region IOverlayLoaderView

        /// <summary>
        /// While true, OnBackPressed returns before any other check, so neither the view model nor
        /// the base class sees the press.
        /// </summary>
        public bool OverlayLoaderShown { get; set; }

        #endregion

        #region BroadCastReceivers

        protected NotificationAlertReceiver _notificationAlertBroadcastReceiver;

        #endregion

        #region Services

        private ISaveAndRestoreService _mSaveAndRestoreService;

        /// <summary>
        /// Resolved on first access and cached. A null result is not cached, so every later access
        /// resolves again; the other service properties below follow the same pattern.
        /// </summary>
        protected ISaveAndRestoreService SaveAndRestoreService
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

        private IMvxSavedStateConverter MvxSavedStateConverter
        {
            get
            {
                if (_mMvxSavedStateConverter == null)
                {
                    _mMvxSavedStateConverter =
                        DependencyUtils.Resolve<IMvxSavedStateConverter>();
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

        private IAppStateManager _mAppStateManager;

        /// <summary>
        /// OnStart, OnStop and OnDestroy use this without a null check, so the manager has to be
        /// resolvable before any activity starts.
        /// </summary>
        private IAppStateManager AppStateManager
        {
            get
            {
                if (_mAppStateManager == null)
                {
                    _mAppStateManager = DependencyUtils.Resolve<IAppStateManager>();
                }

                return _mAppStateManager;
            }
        }

        private IMvxJsonConverter _jsonConverter;

        protected IMvxJsonConverter JsonConverter
        {
            get
            {
                if (_jsonConverter == null)
                {
                    _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
                }

                return _jsonConverter;
            }
        }

        #endregion

        #region Overrides        

        /// <summary>
        /// Also passes permission results to the MAUI application model so that permission requests
        /// made through it can complete; this relies on Platform.Init having run in OnCreate.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            Microsoft.Maui.ApplicationModel.Platform
                .OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The checks run in order: an open overlay loader, then a visible action message, then
        /// IsBackPressHandled. Any of them consumes the press, and the base class navigates back
        /// only when none does.
        /// </summary>
        public override void OnBackPressed()
        {
            // Prevent the system back button from being handled in some situations. Related to functionality in the toolbar's left 'back button'
            if (OverlayLoaderShown)
            {
                return;
            }

            // Related to ActionMessageBroadcastReceiver
            if (_actionMessageShown && _actionMessageBroadcastReceiver != null)
            {
                return;
            }

            if (IsBackPressHandled())
            {
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Consumes the press for view models whose type carries
        /// ForceViewModelBackCommandAttribute: it starts BackCommand without awaiting it and skips
        /// the default back. Returns false when ViewModel is null. Subclasses override this to add
        /// cases.
        /// </summary>
        public virtual bool IsBackPressHandled()
        {
            if (ViewModel != null &&
                ViewModel.GetType().ContainsAttribute(typeof(ForceViewModelBackCommandAttribute)))
            {
                if (ViewModel is BaseViewModel baseViewModel)
                {
                    baseViewModel.BackCommand?.ExecuteAsync();
                }

                return true;
            }

            return false;
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Initializes the MAUI application model with this activity and bundle;
            // OnRequestPermissionsResult forwards results to it.
            Microsoft.Maui.ApplicationModel.Platform.Init(this, bundle);

            //We don't check for isChangingConfigurations as this command reloads from a persistent state
            if (bundle != null && bundle.ContainsKey(_bundleKeyUniqueIdentifier))
            {
                // This is the identifier OnSaveInstanceState wrote under
                // _bundleKeyUniqueIdentifier. An empty value or a missing service skips the
                // restore and leaves RestoredData null.
                var resteredDataIdentifier = bundle.GetString(_bundleKeyUniqueIdentifier);
                if (!string.IsNullOrEmpty(resteredDataIdentifier) && SaveAndRestoreService != null)
                {
                    RestoredData = SaveAndRestoreService.RestoreForIdentifier(resteredDataIdentifier);

                    if (RestoredData != null)
                    {
                        if (ViewModel is BaseViewModel baseViewModel)
                        {
                            // Only reload if the viewmodel instance is new, otherwise you will have the viemodel
                            // be re-loaded on every configuration change (e.g. theme change which triggers an activity recreate)
                            if (baseViewModel.IsNewViewModel)
                            {
                                LogTrace.TaggedTrace("SaveAndRestoreService", "START RESTORE BaseActivity");

                                // When no view model state can be extracted, the view model keeps
                                // its fresh state.
                                var viewModeSavedState = SaveAndRestoreService.ExtractMvxBundleFromRestoredData(RestoredData);
                                if (viewModeSavedState != null)
                                {
                                    ViewModel.ReloadState(viewModeSavedState);
                                }
                            }
                        }
                        else
                        {
                            // A view model of another type only gets a trace entry; RestoredData
                            // is still kept for ApplyInstanceState.
                            LogTrace.TaggedTrace(GetType().Name,
                                "OnCreate - ViewModel  is of incorrect type");
                        }
                    }
                }
            }

            // Looked up after base.OnCreate; MakeStatusBarTransparent and OnDestroy use this view
            // for the insets listener.
            _rootContentView = Window.DecorView.FindViewById(Android.Resource.Id.Content);

            // Runs last so that the restore above has already set RestoredData, which
            // ApplyInstanceState needs.
            ApplyInstanceState(bundle);
        }

        
        /// <summary>
        /// Reads both flags from RestoredData, so they are found only if the service selected those
        /// keys when saving. Registration carries over only together with recreation. After a
        /// rotation both flags are true and OnStart skips RegisterInstance, because the old
        /// instance stayed registered. After the process is killed while stopped,
        /// _isActivityBeingRecreated was false, so the new instance registers again.
        /// </summary>
        private void ApplyInstanceState(Bundle state)
        {
            if (state == null || RestoredData == null)
            {
                return;
            }

            _isActivityBeingRecreated = RestoredData.GetBoolean("_isActivityBeingRecreated");
            _isRegisteredToAppStateManager = _isActivityBeingRecreated && RestoredData.GetBoolean("_isRegisteredToAppStateManager");
        }


        /// <summary>
        /// Writes the two lifecycle flags. Then, with the service available, it builds a
        /// RestoredData from the MvvmCross view model state and every bundle key the service
        /// selects, removes those keys from the bundle, and saves the data under an identifier that
        /// stays in the bundle for OnCreate.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Written before the key loop below so the service can select them into RestoredData,
            // where ApplyInstanceState looks for them.
            outState.PutBoolean("_isActivityBeingRecreated", _isActivityBeingRecreated);
            outState.PutBoolean("_isRegisteredToAppStateManager", _isRegisteredToAppStateManager);

            //Extra settings for everything that is MvvmCross related
            if (outState.IsEmpty)
            {
                return;
            }

            // Without the service nothing is moved, so the bundle keeps its full contents and
            // OnCreate finds no identifier.
            if (SaveAndRestoreService == null)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "NULL!");
                return;
            }

            if (outState.KeySet() != null && outState?.KeySet()?.Count > 0)
            {
                var restoredData = new RestoredData();

                // The converter reads the view model state out of outState; its entries are copied
                // into a string dictionary stored under "MvxBundle".
                var mxStatebundle = MvxSavedStateConverter?.Read(outState);
                if (mxStatebundle != null)
                {
                    var bundleDictionary = new Dictionary<string, string>();
                    foreach (var keyValuePair in mxStatebundle.Data )
                    {
                        bundleDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                    }

                    restoredData.Add("MvxBundle", bundleDictionary);
                }

                // Enumerable.Reverse buffers all keys before yielding any, so removing entries
                // from outState inside the loop does not disturb the enumeration.
                foreach (var key in outState.KeySet()?.Reverse())
                {
                    // The raw "MvxSaved" entry is dropped without being copied; the view model
                    // state already reaches RestoredData through the converter above.
                    if (key.Equals("MvxSaved"))
                    {
                        outState.Remove(key);
                        continue;
                    }

                    // Selected keys are stored with their types: Java strings, booleans and
                    // integers as .NET values, anything else as the Java object itself. Null or
                    // empty strings are not stored, but the key is removed from the bundle either
                    // way.
                    if (SaveAndRestoreService.IsKeyWeWantToStore(key, _bundleKeyUniqueIdentifier))
                    {
                        var value = outState.Get(key);

                        // object could have been removed by Xamarin binding
                        if (value != null)
                        {
                            if (value.GetType() == typeof(Java.Lang.String))
                            {
                                var stringValue = outState.GetString(key, null);
                                if (!string.IsNullOrEmpty(stringValue))
                                {
                                    restoredData.Add(key, stringValue);
                                }
                            }
                            else if (value.GetType() == typeof(Java.Lang.Boolean))
                            {
                                var booleanValue = outState.GetBoolean(key);
                                restoredData.Add(key, booleanValue);
                            }
                            else if (value.GetType() == typeof(Java.Lang.Integer))
                            {
                                var intValue = outState.GetInt(key);
                                restoredData.Add(key, intValue);
                            }
                            else
                            {
                                restoredData.Add(key, value);
                            }
                        }

                        outState.Remove(key);
                    }
                }

                // save in service    
                var prefString = SaveAndRestoreService.GetUniqueIdentifierForType(GetType());
                outState.PutString(_bundleKeyUniqueIdentifier, prefString);
                SaveAndRestoreService.SaveForIdentifier(prefString, restoredData);

                LogTrace.TaggedTrace("SaveAndRestoreService", "SAVED BaseActivity");
            }
        }

        /// <summary>
        /// Runs on every start, including after a rotation. Registration is guarded by
        /// _isRegisteredToAppStateManager, and the receiver registration checks its own flag, so
        /// calling it again from OnResume adds nothing.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            AppStateManager.IsAppInForeground = true;
            AppStateManager.SetShownActivity(this);

            RegisterNotificationAlertBroadcastReceiverIfNeeded();

            if (!_isRegisteredToAppStateManager)
            {
                AppStateManager.RegisterInstance(this);
                _isRegisteredToAppStateManager = true;
            } 
        }

        /// <summary>
        /// During a configuration change the recreated instance starts again, so the app state
        /// manager is not asked to update for this stop.
        /// </summary>
        protected override void OnStop()
        {
            if (!_isActivityBeingRecreated)
            {
                AppStateManager.UpdateAppState();
            }

            base.OnStop();
        }

        protected override void OnPause()
        {
            // The window is marked secure while paused, which keeps its content out of screenshots
            // such as the recent-apps preview; OnResume clears the flag again.
            Window.AddFlags(WindowManagerFlags.Secure);

            // IsChangingConfigurations is already known at pause, so this value is in place for
            // the OnSaveInstanceState, OnStop and OnDestroy calls that follow.
            _isActivityBeingRecreated = IsChangingConfigurations;

            base.OnPause();

            // Push events are handled only between resume and pause, so a paused activity raises
            // no alerts for them.
            CrossPushNotification.Current.OnNotificationReceived -= OnNotificationReceived;

            UnRegisterNotificationAlertBroadcastReceiver();

            // Visibility is a single shared flag. Android pauses the leaving activity before it
            // resumes the next one, so switching screens ends with the flag true.
            SetActivityVisibility(false);

            UnRegisterActionMessageBroadcastReceiver();
        }

        /// <summary>
        /// Mirrors OnPause in reverse: it clears the secure flag and sets up push handling,
        /// visibility and both receivers again.
        /// </summary>
        protected override void OnResume()
        {
            Window.ClearFlags(WindowManagerFlags.Secure);

            base.OnResume();

            RegisterNotificationAlertBroadcastReceiverIfNeeded();

            CrossPushNotification.Current.OnNotificationReceived += OnNotificationReceived;

            SetActivityVisibility(true);

            RegisterActionMessageBroadcastReceiverIfNeeded();
        }

        /// <summary>
        /// Outside a configuration change the instance leaves the app state manager and resets its
        /// flag. During one it stays registered for the new instance, which skips registering
        /// through ApplyInstanceState.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Prevents receiving the incorrect View when OnRootViewInsetsChanged is called at (the wrong) time
            if (!_isActivityBeingRecreated)
            {
                // Make sure the app state manager understands that this view is no longer there
                AppStateManager.UpdateAppState();
                AppStateManager.UnregisterInstance(this);
                _isRegisteredToAppStateManager = false;
            }

            // The listener should still be attached to the original view if it made the statusbar transparent
            // Removing it can cause in issues when there are multiple instances of the same activity in existence.
            if (_madeStatusBarTransparent)
            {
                ViewCompat.SetOnApplyWindowInsetsListener(_rootContentView, null);
            }
        }

        #endregion

        #region Transparent Status Bar

        /// <summary>
        /// Lays the content out behind a transparent status bar and chooses dark status bar icons
        /// when the view model's page background is light. It must run after OnCreate has captured
        /// the content view, and it needs a non-null ViewModel.
        /// </summary>
        protected void MakeStatusBarTransparent()
        {
            if (_rootContentView == null) return;

            _madeStatusBarTransparent = true;

            // Visible is zero, so this clears any system UI visibility flags set earlier.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;

            WindowCompat.SetDecorFitsSystemWindows(Window, false);
            Window.SetStatusBarColor(Android.Graphics.Color.Transparent);
            var controller = new WindowInsetsControllerCompat(Window, _rootContentView);

            controller.AppearanceLightStatusBars = ColorUtils.IsLightColor(ViewModel.PageBackgroundColor);

            ViewCompat.SetOnApplyWindowInsetsListener(_rootContentView, new NavigationBarOnApplyWindowInsetsListener());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the alert title and body from the push fields and action data. On the UI thread
        /// it then shows the alert and cancels this app's status bar notifications. Virtual, so
        /// screens can handle pushes differently.
        /// </summary>
        protected virtual void HandlePushNotificationReceived(string titleFromNotification, string message, string actionId,
            string actionRef)
        {
            var body = MessageTextUtility.GetBodyTextForNotification(message, actionId, actionRef);
            var title = MessageTextUtility.GetTitleTextForNotification(titleFromNotification, actionId, actionRef);

            RunOnUiThread(() =>
            {
                DependencyUtils.Resolve<IAppInteraction>()
                    ?.ShowNotificationAlert("ic_alert", title, body, null);

                ClearNotificationsFromActionCenter();
            });
        }
        

        #endregion

        #region ActionMessage

        /// <summary>
        /// Skipped while the flag says the receiver is registered. Handlers are removed before they
        /// are added, so each one is attached exactly once even if it was still attached.
        /// </summary>
        private void RegisterActionMessageBroadcastReceiverIfNeeded()
        {
            if (!ActionMessageBroadcastListenerRegistered)
            {
                if (_actionMessageBroadcastReceiver == null)
                {
                    _actionMessageBroadcastReceiver =
                        new InteractionActionMessageReceiver(this);
                }

                _actionMessageBroadcastReceiver.MessageShown -= OnActionMessageShown;
                _actionMessageBroadcastReceiver.MessageHidden -= OnActionMessageHidden;

                _actionMessageBroadcastReceiver.MessageShown += OnActionMessageShown;
                _actionMessageBroadcastReceiver.MessageHidden += OnActionMessageHidden;

                // LocalBroadcastManager delivers only in-process broadcasts whose action matches
                // the receiver's identifier.
                AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(this)
                    .RegisterReceiver(_actionMessageBroadcastReceiver,
                        new Android.Content.IntentFilter(InteractionActionMessageReceiver.BroadCastIdentifier));

                ActionMessageBroadcastListenerRegistered = true;
            }
        }

        /// <summary>
        /// While ExpectNativeDialog is set this returns early and leaves the receiver registered
        /// and the flag true. The receiver keeps working under the native dialog, and the next
        /// OnResume does not register it twice.
        /// </summary>
        private void UnRegisterActionMessageBroadcastReceiver()
        {
            // To make sure receivers remain in memoryl
            if (ActivityExtensions.ExpectNativeDialog)
            {
                return;
            }

            if (_actionMessageBroadcastReceiver != null)
            {
                AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(this)
                    .UnregisterReceiver(_actionMessageBroadcastReceiver);
                _actionMessageBroadcastReceiver.MessageShown -= OnActionMessageShown;
                _actionMessageBroadcastReceiver.MessageHidden -= OnActionMessageHidden;
            }

            ActionMessageBroadcastListenerRegistered = false;
        }

        /// <summary>
        /// These two handlers keep _actionMessageShown in step with the receiver's message, which
        /// OnBackPressed checks.
        /// </summary>
        void OnActionMessageShown(object s, EventArgs e)
        {
            _actionMessageShown = true;
        }

        void OnActionMessageHidden(object s, EventArgs e)
        {
            _actionMessageShown = false;
        }

        #endregion

        #region NotificationAlert

        private void SetActivityVisibility(bool value)
        {
            if (AppStateManager != null)
            {
                AppStateManager.IsAnyActivityVisible = value;
            }
        }

        /// <summary>
        /// The suppression list is checked by type on each call, so those screens never register
        /// the alert receiver and its handlers stay detached.
        /// </summary>
        private void RegisterNotificationAlertBroadcastReceiverIfNeeded()
        {
            // Do not show notification alert when some views are shown
            // For now: Modals, LanguageSelection, WhatsNew, PrivacyStatement, AppUpdateAvailable

            var suppressNotificationAlert =
                (ClassUtils.IsSubclassOfRawGeneric(typeof(BaseMultiPageModalActivity<>), GetType()) ||
                 ClassUtils.IsSubclassOfRawGeneric(typeof(Code.LanguageSelection.LanguageSelectionModalActivity), GetType()) ||
                 ClassUtils.IsSubclassOfRawGeneric(typeof(Code.WhatsNew.WhatsNewActivity), GetType()) ||
                 ClassUtils.IsSubclassOfRawGeneric(typeof(Code.PrivacyStatement.PrivacyStatementModalActivity), GetType()) ||
                 ClassUtils.IsSubclassOfRawGeneric(typeof(Code.AppUpdateAvailable.AppUpdateAvailableModalActivity), GetType()));

            if (!_notificationAlertBroadcastListenerRegistered && !suppressNotificationAlert)
            {
                if (_notificationAlertBroadcastReceiver == null)
                {
                    _notificationAlertBroadcastReceiver =
                        new NotificationAlertReceiver(this);
                }
                // Handlers are attached on every register, as unregistering removes them.
                _notificationAlertBroadcastReceiver.MessageShown += OnNotificationAlertShown;
                _notificationAlertBroadcastReceiver.MessageHidden += OnNotificationAlertHidden;

                AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(this)
                    .RegisterReceiver(_notificationAlertBroadcastReceiver,
                        new Android.Content.IntentFilter(NotificationAlertReceiver.BroadCastIdentifier));
                _notificationAlertBroadcastListenerRegistered = true;
            }
        }

        /// <summary>
        /// Same early return as the action-message unregister: when a native dialog is expected,
        /// the receiver and the flag are left as they are.
        /// </summary>
        private void UnRegisterNotificationAlertBroadcastReceiver()
        {
            // To make sure receivers remain in memoryl
            if (ActivityExtensions.ExpectNativeDialog)
            {
                return;
            }

            if (_notificationAlertBroadcastReceiver != null)
            {
                AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(this)
                    .UnregisterReceiver(_notificationAlertBroadcastReceiver);
                _notificationAlertBroadcastReceiver.MessageShown -= OnNotificationAlertShown;
                _notificationAlertBroadcastReceiver.MessageHidden -= OnNotificationAlertHidden;
            }

            _notificationAlertBroadcastListenerRegistered = false;
        }

        #endregion

        #region Plugins.PushNotification Events

        /// <summary>
        /// Reached only while this activity is resumed. The payload is mapped to a notification
        /// object, and the alert is raised only while the app state manager reports the app in the
        /// foreground; the fields stay null when the mapping yields null.
        /// </summary>
        void OnNotificationReceived(object source, PushNotificationDataEventArgs e)
        {
            var notificationObject = e.ToNotificationObject();
            
            var titleNotification = notificationObject?.PushnotificationTitle;
            var messageNotification = notificationObject?.PushnotificationText;
            var actionId = notificationObject?.ActionId;
            var actionRef = notificationObject?.ActionRef;

            if ((bool)DependencyUtils.Resolve<IAppStateManager>()?.IsAppInForeground)
            {
                HandlePushNotificationReceived(titleNotification, messageNotification, actionId, actionRef);
            }
        }

        #endregion

        /// <summary>
        /// Removes every notification this app has posted, so a push already shown as an in-app
        /// alert does not stay in the notification shade.
        /// </summary>
        private void ClearNotificationsFromActionCenter()
        {
            ((Android.App.NotificationManager)GetSystemService(Android.Content.Context.NotificationService))
                .CancelAll();
        }

        #region NotificationAlertMessage

        /// <summary>
        /// Keeps the protected _notificationAlertShown in step with the alert receiver for
        /// subclasses.
        /// </summary>
        private void OnNotificationAlertShown(object s, EventArgs e)
        {
            _notificationAlertShown = true;
        }

        private void OnNotificationAlertHidden(object s, EventArgs e)
        {
            _notificationAlertShown = false;
        }

        #endregion
    }
}
