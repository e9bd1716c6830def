/*
 * Drives the home screen. It loads shortcuts, internal messages and home messages through the home
 * message service, sorts each list and attaches a hide command. An IsRefreshing flag stops loads
 * from overlapping. Initialize may first open language selection, then either shows the what's-new
 * screen or runs the privacy statement and app update checks, which set flags the view turns into
 * dialogs. Between ViewCreated and ViewDestroy it listens to messenger messages and language
 * changes, and each of these triggers a reload. Static fields keep the what's-new and
 * privacy-check state across every instance in the process.
 */
using MvvmCross.IoC;
using MeltaVo.Core.Utils;
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Messages;
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Model.Messages.Home;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Services.MvxPubslishes;
using System.Collections.Immutable;
using MeltaVo.Core.Code.Health.Common.MvxMessages;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.WhatsNew;
using MeltaVo.Core.ViewModels;
using Xamarin.Essentials;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Core.SubViewModels.GoJob.GoSettingsPopups;
using IGoRegistrationService = MeltaVo.Core.Code.Go.Common.GoService.IGoRegistrationService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.SubViewModels.Home
{
    [AllowedUserRole(UserRole.All)]
    public class HomeSubViewModel : BaseSubViewModel, IMvxViewModel<NavigationObject>
    {
        /// <summary>
        /// First segment of every analytics key built here, joined with dots; for example the store
        /// button sends "home.button.newversion.click".
        /// </summary>
        public const string AnalyticsComponentName = "home";
        const string analyticsComponentNameShortcuts = "shortcuts";

        const string analyticsControlTypeButton = "button";
        const string AnalyticsControlTypeLabel = "label";

        /// <summary>
        /// These three names tell the analytics keys of the update, not-now and privacy accept
        /// buttons apart.
        /// </summary>
        const string analyticsTechnicalFunctionalityNameNewVersion = "newversion";
        const string analyticsTechnicalFunctionalityNameNoNewVersion = "nonewversion";
        const string analyticsTechnicalFunctionalityNamePrivacyStatementChanged = "privacystatementchanged";

        const string AnalyticsActionTypeClick = "click";

        const string AnalyticsFunctionalityNavigateToWeb = "navigatetoweb";

        const string AnalyticsPrivacyStatement = "privacystatement";

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #region AppUpdate

        /// <summary>
        /// Dialog texts are looked up through Text.Get on every read rather than cached in fields.
        /// </summary>
        public string AppUpdateDialogTitleLabelText
        {
            get { return Text.Get("main.appupdate.title.message"); }
        }

        public string AppUpdateDialogDescriptionLabelText
        {
            get { return Text.Get("main.appupdate.description.message"); }
        }

        public string AppUpdateDialogProceedButtonText
        {
            get { return Text.Get("main.appupdate.proceed.button.message"); }
        }

        public string AppUpdateDialogDismissButtonText
        {
            get { return Text.Get("main.appupdate.dismiss.button.message"); }
        }

        #endregion

        #region PrivacyStatement

        public string PrivacyStatementChangedDialogTitleLabelText
        {
            get { return Text.Get("main.privacystatementchanged.title.message"); }
        }

        public string PrivacyStatementChangedDialogDescriptionLabelText
        {
            get { return Text.Get("main.privacystatementchanged.description.message"); }
        }

        public string PrivacyStatementChangedAcceptButtonText
        {
            get { return Text.Get("main.privacystatementchanged.accept.button.message"); }
        }

        #endregion

        #region PrivacyStatementUrl

        public string PrivacyStatementUrlTitle
        {
            get { return Text.Get("account.creation.privacystatement.url.title.message"); }
        }

        /// <summary>
        /// Read again on each access; PrivacyStatementClicked opens this address.
        /// </summary>
        public string PrivacyStatementUrl
        {
            get { return EnvironmentService.PrivacyStatementUrl; }
        }

        /// <summary>
        /// A new command object is created on every read of this property.
        /// </summary>
        public IMvxAsyncCommand ExecutePrivacyStatementClickedCommand
        {
            get { return new MvvmCross.Commands.MvxAsyncCommand(PrivacyStatementClicked); }
        }
        #endregion

        #region Internal Messages

        /// <summary>
        /// Starts empty so ExecuteHideMessageCommand can query it before the first load; a null
        /// assigned through the setter is stored as null.
        /// </summary>
        private List<InternalMessage> _internalMessages = new List<InternalMessage>();

        public List<InternalMessage> InternalMessages
        {
            get { return _internalMessages; }
            set
            {
                // The stored list is a new, sorted copy, not the list the caller passed in.
                _internalMessages = SortInternalMessagesAndAddHideCommand(value);
                RaisePropertyChanged(() => InternalMessages);
            }
        }

        #endregion

        #region Shortcut

        private Shortcuts _shortcuts;
        public Shortcuts Shortcuts
        {
            get { return _shortcuts; }
            set
            {
                _shortcuts = value;
                RaisePropertyChanged(() => Shortcuts);
            }
        }

        #endregion

        #region Home Messages

        /// <summary>
        /// Starts empty like the internal list; the setter replaces it with a sorted copy or null.
        /// </summary>
        private List<HomeMessage> _homeMessages = new List<HomeMessage>();
        public List<HomeMessage> HomeMessages
        {
            get { return _homeMessages; }
            set
            {
                _homeMessages = SortHomeMessagesAndAddHideCommand(value);
                RaisePropertyChanged(() => HomeMessages);
            }
        }

        /// <summary>
        /// Copies the messages newest first by CreationDate and gives each one a hide command, so
        /// the view can hide any home message. A null input returns null with no commands set.
        /// </summary>
        private List<HomeMessage> SortHomeMessagesAndAddHideCommand(List<HomeMessage> homeMessages)
        {
            if (homeMessages == null)
            {
                return null;
            }

            var sortedList = new List<HomeMessage>();

            // ToList makes the copy independent of the input, so later removals by
            // ExecuteHideMessageCommand leave the caller's list untouched.
            sortedList.AddRange(homeMessages.OrderByDescending(m => m.CreationDate).ToList());

            foreach (HomeMessage homeMessage in sortedList)
            {
                // The getter creates a fresh command on each read, so each message gets its own
                // instance, all bound to ExecuteHideMessageCommand.
                homeMessage.HideCommand = HideMessageCommand;
            }

            return sortedList;
        }

        /// <summary>
        /// Orders by the group index in internalMessageRanks, so every MessageType passed in needs
        /// an entry there or the dictionary indexer throws. OrderBy is stable, so equal ranks keep
        /// their input order: Christmas and NetworkConnect (both 0) stay as given, and both come
        /// before Schedule (3).
        /// </summary>
        private List<InternalMessage> SortInternalMessagesAndAddHideCommand(List<InternalMessage> internalMessages)
        {
            if (internalMessages == null)
            {
                return null;
            }

            var sortedList = new List<InternalMessage>();

            sortedList.AddRange(internalMessages.OrderBy(m => internalMessageRanks[m.MessageType]).ToList());

            foreach (InternalMessage internalMessage in sortedList)
            {
                // Skipped messages are not given a command here and keep whatever HideCommand they
                // already carry.
                if (internalMessage.MessageType == InternalMessageType.GoWait ||
                    internalMessage.MessageType == InternalMessageType.HealthSick ||
                    internalMessage.MessageType == InternalMessageType.HealthMaternity)
                {
                    continue; // These InternalMessage types do not support HideCommand
                }

                if (internalMessage.DisableHide)
                {
                    continue; // HideCommand explictly disabled
                }

                internalMessage.HideCommand = HideMessageCommand;
            }

            return sortedList;
        }

        #endregion

        /// <summary>
        /// Raised only when a server callback ends a refresh, on success or error, never for cached
        /// data.
        /// </summary>
        public event EventHandler OnHomeRefreshed;

        const string TranslationKeyPullToRefresh = "actions.pulltorefresh.message";
        const string TranslationKeyRefreshingText = "home.refreshing.text";

        /// <summary>
        /// An empty value makes the RefreshStateText getter fill in the pull-to-refresh text
        /// lazily.
        /// </summary>
        string mRefreshStateText = string.Empty;
        bool mIsRefreshing = false;

        /// <summary>
        /// Also the guard for LoadInitialData and ReloadDataAsync: while true, both return without
        /// loading. Only the server callbacks and OnLanguageChanged set it back to false. Each set
        /// also switches RefreshStateText between the refreshing and pull-to-refresh texts.
        /// </summary>
        public bool IsRefreshing
        {
            get { return mIsRefreshing; }
            set
            {
                mIsRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
                RefreshStateText = value ? Text.Get(TranslationKeyRefreshingText) : Text.Get(TranslationKeyPullToRefresh);
            }
        }

        public string RefreshStateText
        {
            get
            {
                if (string.IsNullOrEmpty(mRefreshStateText))
                {
                    mRefreshStateText = Text.Get(TranslationKeyPullToRefresh);
                }

                return mRefreshStateText;
            }
            set
            {
                mRefreshStateText = value;
                RaisePropertyChanged(() => RefreshStateText);
            }
        }

        bool mHasAppUpdate;
        public bool HasAppUpdate
        {
            get { return mHasAppUpdate; }
            set
            {
                mHasAppUpdate = value;
                RaisePropertyChanged(() => HasAppUpdate);
            }
        }

        bool mPrivacyStatementChanged;
        public bool PrivacyStatementChanged
        {
            get { return mPrivacyStatementChanged; }
            set
            {
                mPrivacyStatementChanged = value;
                RaisePropertyChanged(() => PrivacyStatementChanged);
            }
        }

        [MvxInject]
        public IHomeMessageService HomeMessageService { get; set; }

        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }

        [MvxInject]
        public IVersionService VersionService { get; set; }

        public override async Task Initialize()
        {
            // This branch runs only for a user who is not fully registered and is on home for the
            // first time. Setting IsRefreshing makes both loaders skip until the flag is cleared,
            // for example by OnLanguageChanged, which clears it before reloading.
            if (!UserService.HasFullyRegisteredUser())
            {
                var firstTimeOnHome = await UserSettingService.GetFirstTimeOnHome();
                if(firstTimeOnHome)
                {
                    IsRefreshing = true;
                    await DependencyUtils.Resolve<IMvxNavigationService>()?.Navigate<LanguageSelectionViewModel>();
                }
            }

            await base.Initialize();

            // The static flag is checked first, so once it is false the what's-new service is no
            // longer resolved or queried.
            if (_isFirstLaunchForCurrentVersion
                && await DependencyUtils.Resolve<IWhatsNewService>()?.IsFirstLaunchForCurrentVersion() == true)

            {
                // Cleared before navigating so a later Initialize, on this or any other instance,
                // takes the else branch. In this call the privacy and update checks are skipped.
                _isFirstLaunchForCurrentVersion = false;

                await DependencyUtils.Resolve<IMvxNavigationService>()?.Navigate<WhatsNewViewModel>();
            }
            else
            {
                // The flag is set even when the user is not fully registered, so the privacy check
                // runs at most once per process. It does not run later if the user finishes
                // registering in the same process.
                if (!_checkedForPrivacyStatementChanges)
                {
                    if (UserService.HasFullyRegisteredUser())
                    {
                        await CheckForPrivacyStatementChanged();
                    }

                    _checkedForPrivacyStatementChanges = true;
                }

                // While PrivacyStatementChanged is true the update check is skipped, and
                // HasAppUpdate keeps its previous value.
                if (!PrivacyStatementChanged)
                {
                    await CheckForAppUpdate();
                }
            }
        }

        /// <summary>
        /// Navigates to the online onboarding overview only when NavigateToModelType resolves
        /// through Type.GetType to exactly that type. An unresolvable name gives null and nothing
        /// happens. The name must be assembly-qualified unless the type sits in the calling
        /// assembly or the core library. The navigation is not awaited.
        /// </summary>
        public void Prepare(NavigationObject navigationObject)
        {
            if (navigationObject != null)
            {
                if (!string.IsNullOrEmpty(navigationObject.NavigateToModelType))
                {
                    if (Type.GetType(navigationObject.NavigateToModelType) == typeof(OnlineOnboardingOverviewViewModel))
                    {
                        DependencyUtils.Resolve<IMvxNavigationService>()?.Navigate<OnlineOnboardingOverviewViewModel>();
                    }
                }
            }
        }

        /// <summary>
        /// The property setter raises change notification, so the view can react to the new value.
        /// </summary>
        async Task CheckForAppUpdate()
        {
            HasAppUpdate = await VersionService.NewVersionAvailableAsync();
        }

        async Task CheckForPrivacyStatementChanged()
        {
            PrivacyStatementChanged = await AccountService.PrivacyStatementChangedAsync();
        }

        /// <summary>
        /// Same sequence as ReloadDataAsync: shortcuts and internal messages are awaited in turn,
        /// then home messages arrive through three callbacks. IsRefreshing stays true until a
        /// server callback clears it; the cache callback does not touch it.
        /// </summary>
        protected override async Task LoadInitialData()
        {
            if (!IsRefreshing)
            {
                IsRefreshing = true;

                Shortcuts = await HomeMessageService.GetShortcutsAsync(analyticsComponentNameShortcuts);
                InternalMessages = await HomeMessageService.GetAllInternalMessagesAsync();

                await HomeMessageService.GetAllHomeMessagesAsync(OnHomeMessagesFromCache, OnHomeMessagesFromServerSuccess, OnHomeMessagesFromServerError);
            }
        }

        protected override async Task ReloadDataAsync()
        {
            if (!IsRefreshing)
            {
                IsRefreshing = true;

                Shortcuts = await HomeMessageService.GetShortcutsAsync(analyticsComponentNameShortcuts);
                InternalMessages = await HomeMessageService.GetAllInternalMessagesAsync();

                await HomeMessageService.GetAllHomeMessagesAsync(OnHomeMessagesFromCache, OnHomeMessagesFromServerSuccess, OnHomeMessagesFromServerError);
            }
        }

        /// <summary>
        /// Returns the input list unfiltered when Go jobs are disabled, or when the user has the Go
        /// role and their registration is not Deactivated. Otherwise it drops None and the four Go
        /// job types. Example: with Go jobs enabled and no Go role, a GoJobsAvailable message is
        /// removed and all other types remain.
        /// </summary>
        async Task<List<HomeMessage>> FilterGoRelatedMessagesIfneeded(List<HomeMessage> allHomeMessages)
        {
            if (!EnvironmentService.GoJobsEnabled)
            {
                return allHomeMessages;
            }

            var userRoles = await UserService.GetCurrentUserRolesAsync();
            if (userRoles.Contains(UserRole.Go))
            {
                var gostatus = await DependencyUtils.Resolve<IGoRegistrationService>().GetRegistrationStatusAsync();
                if (gostatus.Status != Code.Go.Common.RegistrationStatusEnum.Deactivated)
                {  // show all
                    return allHomeMessages;
                }
            }

            // Filtering builds a new list and leaves the input list unchanged.
            List<HomeMessage> nonGoHomeMessages = new List<HomeMessage>();
            foreach (var message in allHomeMessages)
            {
                if (message.MessageType == HomeMessageType.None ||
                    message.MessageType == HomeMessageType.GoJobRequestRejected ||
                    message.MessageType == HomeMessageType.GoJobRequestRejectedByUser ||
                    message.MessageType == HomeMessageType.GoJobsAvailable ||
                    message.MessageType == HomeMessageType.GoLastMinuteJobAvailable)
                { 
                    // skip these on home
                    continue;
                }

                nonGoHomeMessages.Add(message);
            }
            return nonGoHomeMessages;
        }

        /// <summary>
        /// Cached data only replaces the list; the refresh flag and OnHomeRefreshed are left alone.
        /// </summary>
        async Task OnHomeMessagesFromCache(List<HomeMessage> homeMessages)
        {
            HomeMessages = await FilterGoRelatedMessagesIfneeded(homeMessages);
        }

        /// <summary>
        /// The flag is cleared and the event raised before the filter's awaits. Subscribers to
        /// OnHomeRefreshed therefore run while HomeMessages still holds the earlier list.
        /// </summary>
        async Task OnHomeMessagesFromServerSuccess(List<HomeMessage> homeMessages)
        {
            IsRefreshing = false;

            RaiseHomeRefreshed();

            HomeMessages = await FilterGoRelatedMessagesIfneeded(homeMessages);
        }

        /// <summary>
        /// On error the earlier HomeMessages stay in place. The status goes to analytics first,
        /// then to the shared error handling.
        /// </summary>
        async Task OnHomeMessagesFromServerError(ServiceStatus status)
        {
            IsRefreshing = false;

            RaiseHomeRefreshed();

            SendAnalyticsForReloadError(status);

            await HandleErrorServiceResponse(status);
        }

        void RaiseHomeRefreshed()
        {
            OnHomeRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each read creates a new async command that takes the message id as its parameter.
        /// </summary>
        private IMvxAsyncCommand<string> HideMessageCommand
        {
            get { return new MvxAsyncCommand<string>(ExecuteHideMessageCommand); }
        }

        /// <summary>
        /// Searches both lists by id, so an id present in both is hidden through the service twice.
        /// Removal happens only after HideMessageAsync completes, so if it throws, the message
        /// stays. Home messages lose only the first match, internal messages every match. Both
        /// lists are changed in place without raising a property change.
        /// </summary>
        async Task ExecuteHideMessageCommand(string messageId)
        {
            if (HomeMessages.Any(x => x.MessageId == messageId))
            {
                var message = HomeMessages.First(x => x.MessageId == messageId);

                await HomeMessageService.HideMessageAsync(message);

                HomeMessages.Remove(message);
            }

            if (InternalMessages.Any(x => x.MessageId == messageId))
            {
                var message = InternalMessages.First(x => x.MessageId == messageId);

                await HomeMessageService.HideMessageAsync(message);

                InternalMessages.RemoveAll(x => x.MessageId == messageId);
            }
        }

        /// <summary>
        /// ReloadDataAsync returns early while IsRefreshing is true, so the flag is reset first to
        /// force a reload even during a refresh. Being async void, exceptions from the reload are
        /// not returned to the event raiser.
        /// </summary>
        async void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            IsRefreshing = false;
            await ReloadDataAsync();
        }

        /// <summary>
        /// _isAcceptingPrivacyStatement drops repeated taps while a request is running. The overlay
        /// shown before the call is hidden in both callbacks, and the guard is reset in both, so
        /// neither outcome leaves it set. On success the key
        /// "home.button.privacystatementchanged.click" is sent.
        /// </summary>
        private async Task ExcutePrivacyStatementAcceptCommand()
        {
            if (_isAcceptingPrivacyStatement)
            {
                return;
            }

            _isAcceptingPrivacyStatement = true;

            LoadingManager.ShowOverlayLoader();

            await AccountService.AcceptPrivacyStatementAsync(
                () =>
                {
                    LoadingManager.HideOverlayLoader();
                    _isAcceptingPrivacyStatement = false;

                    var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeButton, analyticsTechnicalFunctionalityNamePrivacyStatementChanged, AnalyticsActionTypeClick);
                       AnalyticsService.Send(analyticsKey);

                    return Task.CompletedTask;
                },

                async (servicestatus) =>
                {
                    LoadingManager.HideOverlayLoader();
                    _isAcceptingPrivacyStatement = false;

                    await HandleErrorServiceResponse(servicestatus);

                   
                });
        }

        /// <summary>
        /// Sends "home.label.navigatetoweb.click.privacystatement", then opens the privacy
        /// statement in the system preferred browser through Xamarin.Essentials.
        /// </summary>
        async Task PrivacyStatementClicked()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeLabel, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsPrivacyStatement);
            AnalyticsService.Send(analyticsKey);

            await Browser.OpenAsync(PrivacyStatementUrl, BrowserLaunchMode.SystemPreferred);
        }


        #region Subscribe message

        /// <summary>
        /// Tokens are kept in fields so UnSubscribeFromStepMessages can unsubscribe and dispose
        /// each one.
        /// </summary>
        MvxSubscriptionToken roleMessageSubscription;
        MvxSubscriptionToken callingSickFinishedToken;
        MvxSubscriptionToken goRegistrationStatusChangedToken;
        MvxSubscriptionToken goStatusChangedToken;
        MvxSubscriptionToken scheduleCardChangedToken;

        /// <summary>
        /// Stops a second ViewCreated from adding duplicate subscriptions.
        /// </summary>
        bool subscribedForStepMessages = false;

        void SubscribeToStepMessages()
        {
            if (subscribedForStepMessages == false)
            {
                // Every subscription handler ignores its message content and triggers
                // ReloadCommand.
                roleMessageSubscription = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxUserRolesUpdatedMessage>(OnRolesUpdated);
                callingSickFinishedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<HealthCallingSickStatusUpdateMessage>(OnReceivedFinishedMessage);
                goRegistrationStatusChangedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxGoRegistrationStatusChangedMessage>(OnReceivedGoRegistrationStatusChangedMessage);
                goStatusChangedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<GoActiveStatusChangedMessage>(OnGoActiveStatusChanged);
                scheduleCardChangedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<ScheduleUpdateCardMessage>(OnScheduleCardChanged);
                subscribedForStepMessages = true;
            }
        }

        /// <summary>
        /// For each token: unsubscribe, dispose, then null it. Null checks cover a Resolve that
        /// returned no messenger during subscription. The flag is reset at the end in every case.
        /// </summary>
        void UnSubscribeFromStepMessages()
        {
            if (subscribedForStepMessages)
            {
                if (roleMessageSubscription != null)
                {
                    DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxUserRolesUpdatedMessage>(roleMessageSubscription);
                    roleMessageSubscription.Dispose();
                    roleMessageSubscription = null;
                }

                if (callingSickFinishedToken != null)
                {
                    DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<HealthCallingSickStatusUpdateMessage>(callingSickFinishedToken);
                    callingSickFinishedToken.Dispose();
                    callingSickFinishedToken = null;
                }

                if (goRegistrationStatusChangedToken != null)
                {
                    DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxGoRegistrationStatusChangedMessage>(goRegistrationStatusChangedToken);
                    goRegistrationStatusChangedToken.Dispose();
                    goRegistrationStatusChangedToken = null;
                }

                if (goStatusChangedToken != null)
                {
                    DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<GoActiveStatusChangedMessage>(goStatusChangedToken);
                    goStatusChangedToken.Dispose();
                    goStatusChangedToken = null;
                }

                if (scheduleCardChangedToken != null)
                {
                    DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<ScheduleUpdateCardMessage>(scheduleCardChangedToken);
                    scheduleCardChangedToken.Dispose();
                    scheduleCardChangedToken = null;
                }
            }

            subscribedForStepMessages = false;
        }

        /// <summary>
        /// All five handlers below do the same thing. They differ only in the message type they
        /// receive.
        /// </summary>
        private void OnRolesUpdated(MvxUserRolesUpdatedMessage mvxRoleMessage)
        {
            ReloadCommand.Execute();
        }

        private void OnReceivedFinishedMessage(HealthCallingSickStatusUpdateMessage msg)
        {
            ReloadCommand.Execute();
        }

        private void OnReceivedGoRegistrationStatusChangedMessage(MvxGoRegistrationStatusChangedMessage msg)
        {
            ReloadCommand.Execute();
        }

        private void OnGoActiveStatusChanged(GoActiveStatusChangedMessage obj)
        {
            ReloadCommand.Execute();
        }

        private void OnScheduleCardChanged(ScheduleUpdateCardMessage obj)
        {
            ReloadCommand.Execute();
        }

        #endregion

        /// <summary>
        /// Subscriptions made here are undone in ViewDestroy, so create and destroy calls need to
        /// stay paired.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            SubscribeToStepMessages();
            LanguageService.LanguageChanged += OnLanguageChanged;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            UnSubscribeFromStepMessages();
            // Removing the method group works because a delegate for the same instance method on
            // the same object compares equal.
            LanguageService.LanguageChanged -= OnLanguageChanged;
        }

        #region App update
        /// <summary>
        /// Sends "home.button.nonewversion.click" and tells VersionService the user wants to wait.
        /// HasAppUpdate is not changed here.
        /// </summary>
        private void OnAppUpdateNotNowCommand()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeButton, analyticsTechnicalFunctionalityNameNoNewVersion, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);

            VersionService.UserWantToWaitWithUpdate();
        }

        public IMvxCommand AppUpdateNotNowCommand
        {
            get
            {
                return new MvxCommand(OnAppUpdateNotNowCommand);
            }
        }
        #endregion

        #region store
        /// <summary>
        /// Sends "home.button.newversion.click", then opens the store address from
        /// EnvironmentService.
        /// </summary>
        private void ShowAppStorePage()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeButton, analyticsTechnicalFunctionalityNameNewVersion, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);

            ShowWebPage(EnvironmentService.StoreURL);
        }

        public IMvxCommand ShowStoreCommand
        {
            get
            {
                return new MvxCommand(ShowAppStorePage);
            }
        }
        #endregion

        #region privacy statement
        /// <summary>
        /// A new command is created per read; the duplicate-tap guard lives in
        /// _isAcceptingPrivacyStatement, not in the command.
        /// </summary>
        public IMvxCommand PrivacyStatementAcceptCommand
        {
            get
            {
                return new MvxAsyncCommand(ExcutePrivacyStatementAcceptCommand);
            }
        }
        #endregion

        /// <summary>
        /// Static, so the once-per-process privacy check is shared by every instance.
        /// </summary>
        static bool _checkedForPrivacyStatementChanges = false;

        /// <summary>
        /// Per instance, unlike the static flags next to it.
        /// </summary>
        bool _isAcceptingPrivacyStatement = false;

        /// <summary>
        /// Static and starts true; Initialize clears it the first time the what's-new screen is
        /// shown.
        /// </summary>
        static bool _isFirstLaunchForCurrentVersion = true;


        /// <summary>
        /// Each inner list is one rank: its index in the outer list is the sort key, and lower
        /// ranks sort first. Onboarding types get 1, health 2, Schedule 3, the Go types 4, Tour and
        /// CreateAccount 5, Announcement 6.
        /// </summary>
        static List<List<InternalMessageType>> internalMessageOrder = new List<List<InternalMessageType>>()
        {
            new List<InternalMessageType>
            {
                InternalMessageType.Sinterklaas,
                InternalMessageType.Christmas,
                InternalMessageType.NetworkConnect
            },
            new List<InternalMessageType>
            {
                InternalMessageType.OnboardingPreboarding,
                InternalMessageType.OnboardingIdentificationFlow,
                InternalMessageType.OnboardingAdminFlow
            },
            new List<InternalMessageType>
            {
                InternalMessageType.HealthSick,
                InternalMessageType.HealthMaternity
            },
            new List<InternalMessageType>
            {
                InternalMessageType.Schedule
            },

            new List<InternalMessageType>
            {
                InternalMessageType.GoVideo,
                InternalMessageType.GoWait,
                InternalMessageType.GoRegistrationApproved,
                InternalMessageType.GoRegistrationRejected,
            },

            new List<InternalMessageType>
            {
                InternalMessageType.Tour,
                InternalMessageType.CreateAccount
            },

            new List<InternalMessageType>
            {
                InternalMessageType.Announcement
            }
        };

        static ImmutableDictionary<InternalMessageType, int> internalMessageRanks;

        /// <summary>
        /// Builds internalMessageRanks once from internalMessageOrder. A type listed in two groups
        /// keeps its first group's index because of the ContainsKey check. IndexOf finds each group
        /// by reference; the groups are separate list instances, so the index equals the group's
        /// position. Types not listed get no rank.
        /// </summary>
        static HomeSubViewModel()
        {
            var builder = ImmutableDictionary.CreateBuilder<InternalMessageType, int>();

            foreach (List<InternalMessageType> ranked in internalMessageOrder)
            {
                foreach (InternalMessageType rankedElement in ranked)
                {
                    if (!builder.ContainsKey(rankedElement))
                    {
                        builder.Add(rankedElement, internalMessageOrder.IndexOf(ranked));
                    }
                }
            }

            internalMessageRanks = builder.ToImmutable();
        }
    }
}
