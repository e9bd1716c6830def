/*
 * Base activity for the app's MvvmCross screens. OnCreate makes sure the framework setup has run,
 * initialises the MAUI platform layer, inflates the layout the subclass passed in, and sends back
 * presses through OnBackPressed. OnStart and OnResume register three local broadcast receivers,
 * subscribe to EnterForegroundMessage and attach the push handler; OnPause detaches all of them.
 * Flags and the subscription token make the repeated register calls harmless. The receivers' shown
 * and hidden events set flags that back press handling and RemoveAllMessagesIfAny read. A
 * global-layout listener compares a watched view's height against its first measured height to
 * report keyboard changes.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Base;
using MeltaVo.Core.Code.Common.Services.Navigation.PushNotifications;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Base.MvxAppStateManagement;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Core;
using Plugin.PushNotification;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Services;
using AndroidX.Fragment.App;
using AndroidX.LocalBroadcastManager.Content;
using Android.Runtime;
using PL = Android.Manifest.Permission;
using RGNCOMP = MileFen.Core.Enums;
using Android.Views;
using AndroidX.Activity;
using MvvmCross.Platforms.Android.Views;

namespace MeltaVo.Droid.Source.Views
{
    public abstract partial class BaseView<T> : MvxStateSavingCompatView<T>, IBaseView, IOverlayLoaderBackPressHandlingView where T : AbstractBaseViewModel
    {
        /// <summary>
        /// Layout resource id supplied by the subclass constructor and inflated in OnCreate.
        /// </summary>
        private readonly int mLayoutResource;
        /// <summary>
        /// Non-null exactly while subscribed, so it also acts as the subscribed flag.
        /// </summary>
        private MvxSubscriptionToken mSubscriptionToken;

        /// <summary>
        /// Set by the layout listener before the delayed OnKeyboardShown or OnKeyboardHidden call
        /// runs.
        /// </summary>
        public bool IsKeyboardVisible { get; private set; }

        /// <summary>
        /// The receivers are created on first registration and kept for the activity's lifetime, so
        /// pause and resume reuse the same objects.
        /// </summary>
        protected InteractionMessageReceiver mMessageBroadcastReceiver = null;
        protected InteractionActionMessageReceiver mActionMessageBroadcastReceiver = null;
        protected NotificationAlertReceiver mNotificationAlertBroadcastReceiver = null;
        protected bool mMessageNotificationsRegistered = false;
        protected bool mMessageBroadcastListenerRegistered = false;
        protected bool mTokenExpiredEventHandlerRegistered = false;
        /// <summary>
        /// The shown flags follow the receivers' MessageShown and MessageHidden events, and only
        /// while the handlers are attached.
        /// </summary>
        protected bool mMessageShown = false;
        protected bool mActionMessageBroadcastListenerRegistered = false;
        protected bool mActionMessageShown = false;
        protected bool mNotificationAlertBroadcastListenerRegistered = false;
        protected bool mNotificationAlertShown = false;
        protected bool mOverlayLoadingToggleBroadcastListenerRegistered = false;
        /// <summary>
        /// Set when a forced hide is requested and cleared by the next shown or hidden event, so
        /// RemoveAllMessagesIfAny doesn't hide the same message twice.
        /// </summary>
        private bool mIsRemovingMessage = false;
        private bool mIsRemovingActionMessage = false;
        /// <summary>
        /// First non-zero height of the watched view, used as the keyboard-closed baseline; once
        /// set it is not measured again.
        /// </summary>
        private int _screenHeight;
        private View _mMainViewForKeyboardChanges;

        protected BaseView(int layoutResource)
        {
            mLayoutResource = layoutResource;
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Setup is forced before base.OnCreate so the MvvmCross base class finds an
            // initialised framework. If the application object is not an MvxAndroidApplication,
            // this step is skipped.
            if (Application.Context is MvxAndroidApplication app)
            {
                var setup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(app);
                setup.EnsureInitialized();
            }

            base.OnCreate(bundle);

            // https://learn.microsoft.com/en-us/dotnet/maui/migration/#native-platform-code-override-locations
            Microsoft.Maui.ApplicationModel.Platform.Init(this, bundle);
            
            // Runs after base.OnCreate and the MAUI init, using the layout id from the
            // constructor.
            SetContentView(mLayoutResource);

            // The callback is created enabled and wraps OnBackPressed, so dispatcher back events
            // get the same ordering as the override below.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, OnBackPressed));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Forwards the results so permission requests started through MAUI can complete.
            Microsoft.Maui.ApplicationModel.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The user service is resolved on every read, so the value follows the current
        /// registration state; it is true only for a fully registered user.
        /// </summary>
        protected virtual bool IsSecured
        {
            get
            {
                var userService = DependencyUtils.Resolve<IUserService>();

                if (userService.HasFullyRegisteredUser()) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Call once per activity: each call adds another layout handler, and OnDestroy detaches
        /// only from the last view passed. Passing null only clears the stored view.
        /// </summary>
        protected void SetViewToDetectKeyboardChanges(View view)
        {
            _mMainViewForKeyboardChanges = view;
            if (_mMainViewForKeyboardChanges != null)
            {
                _mMainViewForKeyboardChanges.ViewTreeObserver.GlobalLayout += ViewTreeObserver_GlobalLayout;
            }
        }

        /// <summary>
        /// A height more than 100 px below the baseline counts as keyboard shown. Example: with a
        /// baseline of 1800, a height of 1200 is below 1700, so the keyboard is shown; a height of
        /// 1750 is not, so it is hidden. The flag flips before the 30 ms delay, so layout passes
        /// during the wait don't fire the callback again.
        /// </summary>
        private async void ViewTreeObserver_GlobalLayout(object sender, EventArgs e)
        {
            if (_screenHeight == 0 && _mMainViewForKeyboardChanges != null && _mMainViewForKeyboardChanges.Height != 0)
            {
                _screenHeight = _mMainViewForKeyboardChanges.Height;
            }

            // Until a non-zero height has been seen, no keyboard state is reported.
            if (_screenHeight > 0)
            {
                if (_mMainViewForKeyboardChanges.Height < _screenHeight - 100)
                {
                    if (!IsKeyboardVisible)
                    {
                        IsKeyboardVisible = true;
                        await Task.Delay(30);
                        OnKeyboardShown();
                    }
                }
                else
                {
                    if (IsKeyboardVisible)
                    {
                        IsKeyboardVisible = false;
                        await Task.Delay(30);
                        OnKeyboardHidden();
                    }
                }
            }
        }

        /// <summary>
        /// Subclass hooks, called after the 30 ms delay and only when the state actually changes.
        /// </summary>
        public virtual void OnKeyboardShown() { }
        public virtual void OnKeyboardHidden() { }

        protected bool MessageShown
        {
            get { return mMessageShown; }
        }

        protected bool ActionMessageShown
        {
            get { return mActionMessageShown; }
        }

        /// <summary>
        /// Order: a shown overlay loader swallows the press, then subclass handling, then one open
        /// message is hidden, and only then the host's handling runs (pops the fragment back
        /// stack, or finishes the screen).
        /// </summary>
        public override void OnBackPressed()
        {   
            if (OverlayLoaderShown)
            {
                return;
            }
            
            // One press handler subclasses to control and handle back press.
            if (IsBackPressHandled())
            {
                return;
            }
            
            // A plain message takes priority over an action message, and the press is consumed
            // without calling base.
            if (mMessageShown && mMessageBroadcastReceiver != null)
            {
                mMessageBroadcastReceiver.ForceHideMessage();
            }
            else if (mActionMessageShown && mActionMessageBroadcastReceiver != null)
            {
                mActionMessageBroadcastReceiver.ForceHideMessage();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnStart()
        {
            // Called again in OnResume; the token check makes the second call a no-op.
            SubscribeForOnEnterForegroundIfNeeded();

            base.OnStart();
            // The register calls also run in OnResume. After a pause without a stop, that is where
            // they reattach; otherwise the flags make them no-ops.
            RegisterMessageBroadcastReceiverIfNeeded();
            RegisterActionMessageBroadcastReceiverIfNeeded();
            RegisterNotificationAlertBroadcastReceiverIfNeeded();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attached here and detached in OnPause, so each resume adds exactly one handler and
            // only the resumed activity reacts to pushes.
            CrossPushNotification.Current.OnNotificationReceived += OnNotificationReceived;

            RegisterMessageBroadcastReceiverIfNeeded();
            RegisterActionMessageBroadcastReceiverIfNeeded();
            RegisterNotificationAlertBroadcastReceiverIfNeeded();
            SubscribeForOnEnterForegroundIfNeeded();

            if (ViewModel != null)
            {
                // Runs on every resume, not only the first one. Neither command is awaited.
                ViewModel.OnPageLoadCommand.ExecuteAsync();
                ViewModel.OnVisibilityChangedCommand.ExecuteAsync(true);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            CrossPushNotification.Current.OnNotificationReceived -= OnNotificationReceived;

            // Unregistration comes before the alert check below, so a hide forced there is not
            // seen by this view's shown and hidden handlers.
            UnRegisterMessageBroadcastReceiver();
            UnRegisterActionMessageBroadcastReceiver();
            UnRegisterNotificationAlertBroadcastReceiver();
            UnsubscribeForOnEnterForeground();

            // When an alert is open, it is hidden, and the view model is not told about the
            // visibility change on this pause.
            if (mNotificationAlertShown && mNotificationAlertBroadcastReceiver != null)
            {
                mNotificationAlertBroadcastReceiver.ForceHideMessage();
            }
            else if (ViewModel != null)
            {
                ViewModel.OnVisibilityChangedCommand.ExecuteAsync(false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_mMainViewForKeyboardChanges != null)
            {
                // Removes the handler added in SetViewToDetectKeyboardChanges.
                _mMainViewForKeyboardChanges.ViewTreeObserver.GlobalLayout -= ViewTreeObserver_GlobalLayout;
            }
        }

        /// <summary>
        /// The flag keeps the receiver from being registered twice. The event handlers are attached
        /// on each registration and detached on each unregistration, so they are never doubled.
        /// </summary>
        private void RegisterMessageBroadcastReceiverIfNeeded()
        {
            if (!mMessageBroadcastListenerRegistered)
            {
                if (mMessageBroadcastReceiver == null)
                {
                    mMessageBroadcastReceiver = new InteractionMessageReceiver(this);
                }
                mMessageBroadcastReceiver.MessageShown += OnMessageShown;
                mMessageBroadcastReceiver.MessageHidden += OnMessageHidden;

                // LocalBroadcastManager only delivers intents sent within this process whose
                // action matches the receiver's BroadCastIdentifier.
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(mMessageBroadcastReceiver, new IntentFilter(InteractionMessageReceiver.BroadCastIdentifier));
                mMessageBroadcastListenerRegistered = true;
            }
        }

        private void RegisterActionMessageBroadcastReceiverIfNeeded()
        {
            if (!mActionMessageBroadcastListenerRegistered)
            {
                if (mActionMessageBroadcastReceiver == null)
                {
                    mActionMessageBroadcastReceiver = new InteractionActionMessageReceiver(this);
                }
                mActionMessageBroadcastReceiver.MessageShown += OnActionMessageShown;
                mActionMessageBroadcastReceiver.MessageHidden += OnActionMessageHidden;

                LocalBroadcastManager.GetInstance(this).RegisterReceiver(mActionMessageBroadcastReceiver, new IntentFilter(InteractionActionMessageReceiver.BroadCastIdentifier));
                mActionMessageBroadcastListenerRegistered = true;
            }
        }

        private void RegisterNotificationAlertBroadcastReceiverIfNeeded()
        {
            if (!mNotificationAlertBroadcastListenerRegistered)
            {
                if (mNotificationAlertBroadcastReceiver == null)
                {
                    mNotificationAlertBroadcastReceiver = new NotificationAlertReceiver(this);
                }
                mNotificationAlertBroadcastReceiver.MessageShown += OnNotificationAlertShown;
                mNotificationAlertBroadcastReceiver.MessageHidden += OnNotificationAlertHidden;

                LocalBroadcastManager.GetInstance(this).RegisterReceiver(mNotificationAlertBroadcastReceiver, new IntentFilter(NotificationAlertReceiver.BroadCastIdentifier));
                mNotificationAlertBroadcastListenerRegistered = true;
            }
        }

        private void SubscribeForOnEnterForegroundIfNeeded()
        {
            if (mSubscriptionToken == null)
            {
                // If no messenger resolves, the token stays null and the subscription is tried
                // again on the next call.
                mSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<EnterForegroundMessage>(OnEnterForeground);
            }
        }

        /// <summary>
        /// Subclass hook, invoked only while the subscription is active, that is between OnStart or
        /// OnResume and OnPause.
        /// </summary>
        protected virtual void OnEnterForeground(EnterForegroundMessage message) { }
        private void OnActionMessageShown(object s, EventArgs e)
        {
            mActionMessageShown = true;
            mIsRemovingActionMessage = false;
        }

        private void OnActionMessageHidden(object s, EventArgs e)
        {
            mActionMessageShown = false;
            mIsRemovingActionMessage = false;
        }

        private void OnMessageShown(object s, EventArgs e)
        {
            mMessageShown = true;
            mIsRemovingMessage = false;
        }

        private void OnMessageHidden(object s, EventArgs e)
        {
            mMessageShown = false;
            mIsRemovingMessage = false;
        }

        private void OnNotificationAlertShown(object s, EventArgs e)
        {
            mNotificationAlertShown = true;
        }

        private void OnNotificationAlertHidden(object s, EventArgs e)
        {
            mNotificationAlertShown = false;
        }

        private void UnRegisterMessageBroadcastReceiver()
        {
            // While a native dialog is expected, nothing is unregistered and the flag stays true.
            // The receiver keeps working behind the dialog, and the next register call is a no-op.
            if (ActivityExtensions.ExpectNativeDialog) return;
            
            if (mMessageBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(this).UnregisterReceiver(mMessageBroadcastReceiver);
                // The event handlers are removed, but the receiver object is kept, so a later
                // register reattaches it together with the event handlers.
                mMessageBroadcastReceiver.MessageShown -= OnMessageShown;
                mMessageBroadcastReceiver.MessageHidden -= OnMessageHidden;
            }

            mMessageBroadcastListenerRegistered = false;
        }

        private void UnRegisterActionMessageBroadcastReceiver()
        {
            if (ActivityExtensions.ExpectNativeDialog) return;

            if (mActionMessageBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(this).UnregisterReceiver(mActionMessageBroadcastReceiver);
                mActionMessageBroadcastReceiver.MessageShown -= OnActionMessageShown;
                mActionMessageBroadcastReceiver.MessageHidden -= OnActionMessageHidden;
            }

            mActionMessageBroadcastListenerRegistered = false;
        }

        private void UnRegisterNotificationAlertBroadcastReceiver()
        {
            if (ActivityExtensions.ExpectNativeDialog) return;

            if (mNotificationAlertBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(this).UnregisterReceiver(mNotificationAlertBroadcastReceiver);
                mNotificationAlertBroadcastReceiver.MessageShown -= OnNotificationAlertShown;
                mNotificationAlertBroadcastReceiver.MessageHidden -= OnNotificationAlertHidden;
            }

            mNotificationAlertBroadcastListenerRegistered = false;
        }

        private void UnsubscribeForOnEnterForeground()
        {
            if (mSubscriptionToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<EnterForegroundMessage>(mSubscriptionToken);
                mSubscriptionToken = null;
            }
        }

        private void OnNotificationReceived(object source, PushNotificationDataEventArgs e)
        {
            // Every field becomes null if no notification object is produced;
            // HandlePushNotificationReceived then returns on the empty message.
            var n = e.ToNotificationObject();

            var title = n?.PushnotificationTitle;
            var data = n?.PushnotificationText;
            var actionId = n?.ActionId;
            var actionRef = n?.ActionRef;

            // Pushes arriving while the app is in the background are ignored here.
            if (ApplicationManager.IsAppInForeground)
            {
                HandlePushNotificationReceived(title, data, actionId, actionRef);
            }
        }

        /// <summary>
        /// The title and body come from MessageTextUtility using the action id and ref. The alert
        /// and the clearing both run on the UI thread. If no IAppInteraction resolves, no alert is
        /// shown, but system notifications are still cleared.
        /// </summary>
        protected virtual void HandlePushNotificationReceived(string titleFromNotification, string message, string actionId, string actionRef)
        {
            if (string.IsNullOrEmpty(message)) return;

            string body = MessageTextUtility.GetBodyTextForNotification(message, actionId, actionRef);
            string title = MessageTextUtility.GetTitleTextForNotification(titleFromNotification, actionId, actionRef);

            RunOnUiThread(() =>
            {
                DependencyUtils.Resolve<IAppInteraction>()?.ShowNotificationAlert("ic_alert", title, body, null);

                ClearNotificationsFromActionCenter();
            });
        }

        private void ClearNotificationsFromActionCenter()
        {
            var manager = (NotificationManager)GetSystemService(NotificationService);
            // Cancels every notification this app has posted, not only the one just received.
            manager.CancelAll();
        }

        /// <summary>
        /// Unlike a back press, this hides both the plain and the action message. Each guard allows
        /// one forced hide until the next shown or hidden event.
        /// </summary>
        protected void RemoveAllMessagesIfAny()
        {
            if (mMessageShown && mMessageBroadcastReceiver != null)
            {
                if (!mIsRemovingMessage)
                {
                    mIsRemovingMessage = true;
                    mMessageBroadcastReceiver.ForceHideMessage();
                }
            }

            if (mActionMessageShown && mActionMessageBroadcastReceiver != null)
            {
                if (!mIsRemovingActionMessage)
                {
                    mIsRemovingActionMessage = true;
                    mActionMessageBroadcastReceiver.ForceHideMessage();
                }
            }
        }

        /// <summary>
        /// Set from outside through the loader interface; while true, OnBackPressed does nothing.
        /// </summary>
        public bool OverlayLoaderShown { get; set; }
        
        /// <summary>
        /// The default defers to HandleBackPress, so subclasses can override either one.
        /// </summary>
        public virtual bool IsBackPressHandled()
        {
            return HandleBackPress();
        }

        /// <summary>
        /// Back press hook of the older views; return true when the press is handled.
        /// </summary>
        public virtual bool HandleBackPress()
        {
            return false;
        }

        /// <summary>
        /// Returns null by default; subclasses with fragments override it.
        /// </summary>
        public virtual AndroidX.Fragment.App.Fragment GetCurrentlyShownFragment()
        {
            return null;
        }
    }
}
