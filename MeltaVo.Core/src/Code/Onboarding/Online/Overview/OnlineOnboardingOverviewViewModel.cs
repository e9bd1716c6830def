/*
 * Drives an onboarding progress screen that shows the online identification and administration
 * steps as a timeline and sends each step's buttons to the matching sub-flow. On appearing it
 * checks the stored onboarding navigation type, subscribes to app foreground and background
 * messages, hooks up a 5-second one-shot timer and fetches onboarding info. Each successful fetch
 * rebuilds Items and decides whether to re-arm that timer, which forms a polling loop that ends
 * once nothing is pending. A separate 60-second timer reveals tip text on an identity verification
 * that is still pending. A help menu loads quick-support replies and opens the support screen for
 * the reply that is tapped.
 */
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Services.ActionMenus;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Utils;
using Timer = System.Timers.Timer;

namespace MeltaVo.Core.Code.Onboarding.Online.Overview
{
    [ParentViewModel(typeof(HomeSubViewModel))]
    [ForceViewModelBackCommand]
    public class OnlineOnboardingOverviewViewModel : BaseViewModel
	{
        #region Properties
        
        /// <summary>
        /// Raised with one button per quick-support reply after the shortcut step loads, so the
        /// view can present them.
        /// </summary>
        public event EventHandler<List<Model.Support.SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
        /// <summary>
        /// Raised just before navigating to the support screen when a reply button is tapped; the
        /// sender is this view model and the args are null.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;
        /// <summary>
        /// Raised after each successful fetch has replaced the contents of Items.
        /// </summary>
        public event EventHandler<EventArgs> OnItemsUpdated;

        public static string AnalyticsComponentName = ScreenAnalytics.OnlineOnboardingOverview;
        /// <summary>
        /// Public statics hold the latest onboarding choices beyond the lifetime of this instance;
        /// SaveStateToBundle and ReloadFromBundle carry them across state restore.
        /// </summary>
        public static IdentificationDocumentType ChosenIdentificationDocumentType;
        public static string BankImageUrl;
        public static string BankName;
        public static string OnboardingProcessRemainingText;
        public static AdminCountry SelectedIDCountry;

        /// <summary>
        /// True between a permitted ViewAppeared and ViewDisappeared; foreground messages resume
        /// polling only while it is set.
        /// </summary>
        private bool _viewModelIsActive;
        /// <summary>
        /// Set once the 60-second verify timer has marked a pending item, so later timeline
        /// rebuilds keep the tip text instead of losing it when Items is replaced.
        /// </summary>
        private bool _isTipTextVisible = false;

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IActionMenuService _actionMenuService;
        private readonly IUserSettingService _userSettingService;
        private readonly ISupportService _supportService;

        /// <summary>
        /// Tokens are kept so each subscription happens once and can be removed when the view
        /// disappears.
        /// </summary>
        private MvxSubscriptionToken _appToForegroundSubscriptionToken;
        private MvxSubscriptionToken _appToBackgroundSubscriptionToken;

        /// <summary>
        /// A 5-second one-shot polling timer created in the constructor; its Elapsed handler is
        /// attached and detached as the view appears, disappears, or moves to foreground and
        /// background.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// A 60-second one-shot timer, created lazily the first time identity verification is seen
        /// as pending.
        /// </summary>
        private Timer _verifyTimer;
        private OnboardingProcessInfo _onboardingProcessInfo;
        private List<Model.Support.SupportUserReply> _userReplies;
        private bool _showBlockingLoader;
        private string _quickSupportTitleText;
        private List<ActionMenuItem> _actionMenuItems;
        private MvxNotifyTask _loadingQuickSupportTask;

        /// <summary>
        /// Passed as-is to the action menu service to place the menu; the default is a 30 by 30
        /// square at (100, 100).
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        public string ScreenTitleText => TextService.Format(Messages.Messages.onboarding_overview_header_title, Code.Common.Services.Text.TextType.Title);
        public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, Code.Common.Services.Text.TextType.Action);
        public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, Code.Common.Services.Text.TextType.Action);
        public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, Code.Common.Services.Text.TextType.Action);
        public string AdminEndedMessage => TextService.Format(Messages.Messages.onboarding_ended_message, Code.Common.Services.Text.TextType.Body);
        public string ImageResourceHelp => "basic_help";
        /// <summary>
        /// Each read of these command properties builds a new command instance; Initialize captures
        /// the instances that the action menu uses.
        /// </summary>
        public IMvxAsyncCommand<TimelineEntity> ButtonStartSubflowClickCommand =>
            new MvxAsyncCommand<TimelineEntity>(ExecuteButtonStartSubflowClickCommandAsync);
        public IMvxAsyncCommand<TimelineEntity> SecondButtonClickCommand =>
            new MvxAsyncCommand<TimelineEntity>(ExecuteSecondButtonClickCommandAsync);
        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);
        /// <summary>
        /// Wraps the support load in an MvxNotifyTask and stores it, so the view can bind to its
        /// progress and result.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() =>
            LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(ExecuteCloseQuickSupportCommand);
        public IMvxAsyncCommand<Model.Support.SupportUserReplyButton> SupportUserReplyButtonCommand =>
            new MvxAsyncCommand<Model.Support.SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(ExecuteContactCommand);
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);
        /// <summary>
        /// The setter ignores requests to show the loader while the verify timer is enabled:
        /// assigning true then stores false. Once that timer stops, the next fetch can show the
        /// loader again.
        /// </summary>
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value && !(_verifyTimer?.Enabled ?? false);
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }
        public string QuickSupportTitleText
        {
            get => _quickSupportTitleText;
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }
        public List<ActionMenuItem> ActionMenuItems
        {
            get => _actionMenuItems;
            set
            {
                _actionMenuItems = value;
                RaisePropertyChanged(nameof(ActionMenuItems));
            }
        }
        /// <summary>
        /// SetProperty raises change notification only when a different task instance is assigned.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask { get => _loadingQuickSupportTask; private set => SetProperty(ref _loadingQuickSupportTask, value); }

        /// <summary>
        /// Recomputed from the last fetched info on every read. Any missing level in the chain
        /// yields null, which StartOrStopTimerBasedOnState treats as the identity step not being
        /// visible yet.
        /// </summary>
        private IdentificationFlowStepInfo _stepInfoVerifyIdentity => _onboardingProcessInfo?.OnlineOnboardingProcess?.IdentificationFlow?.Steps?.Where(stepInfo => stepInfo.Step == IdentificationFlowStep.VerifyIdentity).FirstOrDefault();
        private AdminFlowStepInfo _stepInfoVerifyAdministration => _onboardingProcessInfo?.OnlineOnboardingProcess?.AdminFlow?.Steps?.Where(stepInfo => stepInfo.Step == AdminFlowStep.VerifyInformation).FirstOrDefault();
        /// <summary>
        /// Takes the first admin step in list order, whatever its kind.
        /// </summary>
        private AdminFlowStepInfo _stepInfoFirstStepAdministration => _onboardingProcessInfo?.OnlineOnboardingProcess?.AdminFlow?.Steps?.FirstOrDefault();

        /// <summary>
        /// A fixed collection instance; fetches replace its contents with ReplaceWith, so existing
        /// bindings stay attached.
        /// </summary>
        public MvxObservableCollection<TimelineEntity> Items { get; } = new MvxObservableCollection<TimelineEntity>();
        #endregion

        #region Constructors
        /// <summary>
        /// The polling timer has AutoReset off, so it fires once per Start;
        /// StartOrStopTimerBasedOnState must call Start again after every fetch to keep polling.
        /// </summary>
        public OnlineOnboardingOverviewViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService, IActionMenuService actionMenuService, IUserSettingService userSettingService, ISupportService supportService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _actionMenuService = actionMenuService;
            _userSettingService = userSettingService;
            _supportService = supportService;

            _timer = new Timer(5000)
            {
                AutoReset = false,
            };
        }
        #endregion

        #region Public Methods

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Builds the three action menu entries, help, contact and close, in that order; it reuses
        /// the command instances created during this call.
        /// </summary>
        public override Task Initialize()
        {
            ActionMenuItems = new List<ActionMenuItem>()
            {
                new ActionMenuItem()
                {
                    Text = ActionMenuHelpText,
                    ClickCommand = OpenQuickSupportCommand,
                },
                new ActionMenuItem()
                {
                    Text = ActionMenuContactText,
                    ClickCommand = ContactCommand,
                },
                new ActionMenuItem()
                {
                    Text = ActionMenuCloseText,
                    ClickCommand = CloseCommand,
                }
            };
            return base.Initialize();
        }

        /// <summary>
        /// Persists the public static onboarding values so a recreated view model can restore them.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(ChosenIdentificationDocumentType), ChosenIdentificationDocumentType);
            SaveStateToBundle(bundle, nameof(BankImageUrl), BankImageUrl);
            SaveStateToBundle(bundle, nameof(BankName), BankName);
            SaveStateToBundle(bundle, nameof(OnboardingProcessRemainingText), OnboardingProcessRemainingText);
            SaveStateToBundle(bundle, nameof(SelectedIDCountry), SelectedIDCountry);
        }

        /// <summary>
        /// Mirrors SaveStateToBundle key by key; the keys are the member names, so both methods
        /// must stay in step.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ChosenIdentificationDocumentType = ReloadFromBundle(state, nameof(ChosenIdentificationDocumentType), ChosenIdentificationDocumentType);
            BankImageUrl = ReloadFromBundle(state, nameof(BankImageUrl), BankImageUrl);
            BankName = ReloadFromBundle(state, nameof(BankName), BankName);
            OnboardingProcessRemainingText = ReloadFromBundle(state, nameof(OnboardingProcessRemainingText), OnboardingProcessRemainingText);
            SelectedIDCountry = ReloadFromBundle(state, nameof(SelectedIDCountry), SelectedIDCountry);
        }

        /// <summary>
        /// Access is checked with fromViewDidAppeared set to true, so a NotStarted onboarding may
        /// open this page. When access is denied, the page is marked inactive and the user is sent
        /// home before any subscription or timer hookup. The poll handler must be attached before
        /// the first fetch, because that fetch's result may start the timer.
        /// </summary>
        public async override void ViewAppeared()
        {
            base.ViewAppeared();
            if (!await IsAllowedToBeOnPage(true))
            {
                _viewModelIsActive = false;
                await NavigationService.Navigate<HomeSubViewModel>();
                return;
            }

            _viewModelIsActive = true;

            await SubscribeToMessages();
            await StartListeningToTimer();
            await GetOnboardInfoAsync();
        }
        /// <summary>
        /// Clears the active flag first, so a foreground message arriving during teardown does not
        /// resume polling. It then detaches messages and the poll handler and hides the loader; the
        /// verify timer keeps running.
        /// </summary>
        public async override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _viewModelIsActive = false;

            await UnsubscribeFromMessages();
            await StopListeningToTimer();

            ShowBlockingLoader = false;
        }

        /// <summary>
        /// Only a finishing view stops the verify timer and detaches its handler; a destroy that is
        /// not finishing leaves it running.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            if (viewFinishing)
            {
                if (_verifyTimer != null)
                {
                    _verifyTimer.Stop();
                    _verifyTimer.Elapsed -= OnVerifyTimerElapsed;
                }
            }
        }
        #endregion

        private Task StartOrStopTimerBasedOnState()
        {
            //WHEN NOT STARTED WITH IDENTIFICATION FLOW USETTING, GET onboardinginfo UNTIL WE RECEIVE A SIGNAL THE IDENTIFICATIONFLOW ITEM SHOULD BE VISIBLE.
            //THEN START TIMER FOR 60 SECONDS (IF THAT IDENTIFICATIONSTEP IS STILL PENDING)
            if (_stepInfoVerifyIdentity == null)
            {
                _timer?.Start();
                return Task.CompletedTask;
            }

            // Starts the 60-second tip countdown on the first pending result. Because _verifyTimer
            // is never set back to null, the countdown is created at most once per instance.
            if (_stepInfoVerifyIdentity.Step == IdentificationFlowStep.VerifyIdentity && _stepInfoVerifyIdentity.Status == FlowStepStatus.Pending )
            {
                
                if (_verifyTimer == null)
                {
                    _verifyTimer = new Timer(60000);
                    _verifyTimer.Elapsed += OnVerifyTimerElapsed;
                    _verifyTimer.AutoReset = false;
                    _verifyTimer.Start();
                }
            }

            // Identity verified: cancel any pending tip countdown.
            if (_stepInfoVerifyIdentity.Step == IdentificationFlowStep.VerifyIdentity && _stepInfoVerifyIdentity.Status == FlowStepStatus.Success)
            {
                if (_verifyTimer != null)
                {
                    _verifyTimer.Stop();
                    _verifyTimer.Elapsed -= OnVerifyTimerElapsed;
                }
            }

            //ALWAYS GET INFO UNTIL IDENTIFICATION FLOW OR ADMIN FLOW ARE ALL SUCCEEDED
            if (_timer == null)
                return Task.CompletedTask;

            // Re-arms polling while identity or admin verification is pending, or while the first
            // admin step shows an unresolved error. That covers two cases: identity Success with
            // the first admin step inactive, status Error and error None; or that step's error is
            // Unknown, whatever the other state. Example: identity Success, admin verify Success,
            // first step inactive with Error status and None error, so poll again; the same step
            // with MinimalAgeInvalid goes on to stop.
            if (_stepInfoVerifyIdentity.Status == FlowStepStatus.Pending)
            {
                _timer.Start();
            }
            else if (_stepInfoVerifyAdministration?.Status == FlowStepStatus.Pending)
            {
                _timer.Start();
            }
            else if (_stepInfoFirstStepAdministration != null &&
                     ((_stepInfoVerifyIdentity?.Status == FlowStepStatus.Success &&
                     !_stepInfoFirstStepAdministration.Active &&
                     _stepInfoFirstStepAdministration.Status == FlowStepStatus.Error &&
                     _stepInfoFirstStepAdministration.Error == AdminFlowStepError.None) ||
                     _stepInfoFirstStepAdministration.Error == AdminFlowStepError.Unknown))
            {
                _timer.Start();
            }
            else
            {
                // Every step is settled, so polling stops.
                _timer.Stop();
            }

            return Task.CompletedTask;
        }

        #region Events

        /// <summary>
        /// Runs on the main thread via InvokeOnMainThreadAsync, because the poll timer raises
        /// Elapsed on a thread-pool thread. The statics are updated before the access check, which
        /// runs with false here, so a NotStarted type now sends the user home; that early return
        /// skips the loader reset at the end.
        /// </summary>
        private async Task OnGetOnboardingInfoAsyncSuccess(OnboardingProcessInfo onboardingProcessInfo)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                _onboardingProcessInfo = onboardingProcessInfo;

                SelectedIDCountry = _onboardingProcessInfo?.SelectedIDCountry;
                OnboardingProcessRemainingText = _onboardingProcessInfo?.GetRemainingText();

                if (!await IsAllowedToBeOnPage(false))
                {
                    await NavigationService.Navigate<HomeSubViewModel>();
                    return;
                }

                OnboardingNavigationType navigationType = OnboardingMapper.GetOnboardingNavigationType(onboardingProcessInfo);

                // The toast shows the ended message, the onboarding service is synced and the user
                // goes home; timers are not re-armed on this branch.
                if (navigationType == OnboardingNavigationType.NoProcess)
                {
                    await AppToastService.ShowToast(AdminEndedMessage, AnalyticsComponentName, ToastState.Info);
                    await _onboardingService.Sync();
                    await NavigationService.Navigate<HomeSubViewModel>();
                }
                else
                {
                    // Timer decisions use the freshly stored info and are made before Items is
                    // rebuilt.
                    await StartOrStopTimerBasedOnState();
                    if (_onboardingProcessInfo?.OnlineOnboardingProcess?.IdentificationFlow != null)
                    {
                        ChosenIdentificationDocumentType = _onboardingProcessInfo.OnlineOnboardingProcess.IdentificationFlow.SelectedIdentityDocumentType;
                    }

                    // The bank image is overwritten only with a non-empty URL, so the previous one
                    // is kept otherwise; the bank name is always overwritten, even with null.
                    if (!string.IsNullOrEmpty(_onboardingProcessInfo?.SelectedBank?.UrlImage))
                    {
                        BankImageUrl = _onboardingProcessInfo.SelectedBank.UrlImage;
                    }
                    
                    BankName = _onboardingProcessInfo?.SelectedBank?.Name;
                    // _isTipTextVisible is passed in so tips already revealed by the verify timer
                    // survive the rebuild.
                    Items.ReplaceWith(TimelineUtils.GetTimelineEntities(_onboardingProcessInfo.OnlineOnboardingProcess, _isTipTextVisible));

                    RaiseOnItemsUpdated();
                }

                ShowBlockingLoader = false;
            });
        }

        /// <summary>
        /// The loader is cleared before the main-thread hop. The shared handler reports the error
        /// and the user is sent home; no re-arm happens here, so polling also ends.
        /// </summary>
        private async Task OnGetOnboardingInfoAsyncFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.GetOnboardingInfoAsync));
                await NavigationService.Navigate<HomeSubViewModel>();
            });
        }

        /// <summary>
        /// Routes the primary timeline button by flow type and then by step; an entity that matches
        /// no branch does nothing.
        /// </summary>
        private async Task ExecuteButtonStartSubflowClickCommandAsync(TimelineEntity timelineEntity)
        {
            if (timelineEntity.OnlineFlowType == OnlineFlowType.IdentificationFlow)
            {
                if (timelineEntity.IdentificationFlowStep == IdentificationFlowStep.UploadIdentityDocument)
                {
                    await NavigationService.Navigate<DocumentVerificationTabBarViewModel>();
                }
                else if (timelineEntity.IdentificationFlowStep == IdentificationFlowStep.UploadSelfie)
                {
                    await NavigationService.Navigate<SelfieVerificationTabBarViewModel>();
                }
            }
            else if (timelineEntity.OnlineFlowType == OnlineFlowType.AdministrationFlow)
            {
                // An invalid minimal age takes priority over the step and sends the user to the
                // offline process.
                if (timelineEntity.AdminFlowError == AdminFlowStepError.MinimalAgeInvalid)
                {
                    await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
                    return;
                }

                if (timelineEntity.AdminFlowStep == AdminFlowStep.PersonalInformation)
                {
                    await NavigationService.Navigate<AdminFlow.PersonalInformation.TabBar.PersonalInformationTabBarViewModel>();
                }
                else if (timelineEntity.AdminFlowStep == AdminFlowStep.Lbv)
                {
                    await NavigationService.Navigate<AdminFlow.LBV.TabBar.LBVTabBarViewModel>();
                }
                else if (timelineEntity.AdminFlowStep == AdminFlowStep.Vud)
                {
                    await NavigationService.Navigate<AdminFlow.VUD.TabBar.VUDTabBarViewModel>();
                }
                else if (timelineEntity.AdminFlowStep == AdminFlowStep.Sign)
                {
                    // The first allowed sign method picks the screen: none, or Idin, opens the
                    // sign tab bar, and anything else opens OTP. Example: [Otp, Idin] opens OTP;
                    // null or [] opens the sign tab bar.
                    SignMethodType? firstAllowedSignMethod = timelineEntity.AllowedSignMethods?.FirstOrDefault();

                    if (firstAllowedSignMethod == null || firstAllowedSignMethod == SignMethodType.Idin)
                    {
                        await NavigationService.Navigate<AdminFlow.Sign.TabBar.SignTabBarViewModel>();
                    }
                    else
                    {
                        await NavigationService.Navigate<AdminFlow.OTPSign.TabBar.OTPTabBarViewModel>();
                    }
                }
            }

        }

        /// <summary>
        /// With at least two allowed sign methods and Otp last, opens OTP signing; every other
        /// case, including a single method, goes to the offline process. Example: [Idin, Otp] opens
        /// OTP; [Idin] or [Otp, Idin] goes offline.
        /// </summary>
        private async Task ExecuteSecondButtonClickCommandAsync(TimelineEntity timelineEntity)
        {
            if (timelineEntity.AllowedSignMethods?.Count > 1)
            {
                SignMethodType? lastAllowedSignMethod = timelineEntity.AllowedSignMethods?.Last();

                if (lastAllowedSignMethod == SignMethodType.Otp)
                {
                    await NavigationService.Navigate<AdminFlow.OTPSign.TabBar.OTPTabBarViewModel>();
                    return;
                }

            }

            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);

        }

        #endregion

        #region Other Events

        /// <summary>
        /// Each tick triggers one fetch, whose result decides whether the timer is started again.
        /// </summary>
        private async void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            await GetOnboardInfoAsync();
        }

        /// <summary>
        /// Reveals the tip on pending identity items currently in Items and records that in
        /// _isTipTextVisible; if no such item exists, the flag stays false. Afterwards it stops and
        /// detaches itself.
        /// </summary>
        private void OnVerifyTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var pendingVerifyItems = Items.Where(item => item.IdentificationFlowStep == IdentificationFlowStep.VerifyIdentity && item.FlowStepStatus == FlowStepStatus.Pending);
            foreach (var item in pendingVerifyItems)
            {
                item.TipTextVisible = true;
                _isTipTextVisible = true;
            }
            if (_verifyTimer != null)
            {
                _verifyTimer.Stop();
                _verifyTimer.Elapsed -= OnVerifyTimerElapsed;
            }
        }

        #endregion

        private void RaiseOnItemsUpdated()
        {
            OnItemsUpdated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one attached, even when this runs
        /// both on appear and on foreground.
        /// </summary>
        private Task StartListeningToTimer()
        {
            if (_timer != null)
            {
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Elapsed += OnTimerElapsed;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Detaching means that if a fetch still in flight later calls Start, the elapsed tick
        /// triggers no fetch until the handler is attached again.
        /// </summary>
        private Task StopListeningToTimer()
        {
            if (_timer != null)
            {
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Stop();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The Task-returning helpers are called without await; each returns an already completed
        /// task. While active, returning to the foreground reattaches polling and re-evaluates the
        /// last stored info rather than fetching anew; with no info yet, the identity step reads
        /// null and the 5-second timer starts.
        /// </summary>
        private void OnAppWentToForeground(EnterForegroundMessage message)
        {
            if (_viewModelIsActive)
            {
                StartListeningToTimer();
                StartOrStopTimerBasedOnState();
            }
            else
            {
                StopListeningToTimer();
            }
        }

        /// <summary>
        /// Backgrounding only detaches and stops polling; the verify timer keeps counting.
        /// </summary>
        private void OnAppWentToBackground(EnterBackgroundMessage message)
        {
            StopListeningToTimer();
        }

        #region Subscribe To And Unsubscrine From Messages

        private Task SubscribeToMessages()
        {
            // Because of ??=, repeated appearances create no extra subscriptions while a token is
            // held.
            _appToForegroundSubscriptionToken ??= _mvxMessenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
            _appToBackgroundSubscriptionToken ??= _mvxMessenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Tokens are cleared after unsubscribing, so the next SubscribeToMessages subscribes
        /// afresh.
        /// </summary>
        private Task UnsubscribeFromMessages()
        {
            if (_appToForegroundSubscriptionToken != null)
            {
                _mvxMessenger.Unsubscribe<EnterForegroundMessage>(_appToForegroundSubscriptionToken);
                _appToForegroundSubscriptionToken = null;
            }

            if (_appToBackgroundSubscriptionToken != null)
            {
                _mvxMessenger.Unsubscribe<EnterBackgroundMessage>(_appToBackgroundSubscriptionToken);
                _appToBackgroundSubscriptionToken = null;
            }

            return Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// Logs the tap, then opens the offline preboarding screen in Contact mode.
        /// </summary>
        private async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
        }
        
        private async Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            await NavigationService.Navigate<HomeSubViewModel>();
        }

        private Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps each reply to a button carrying its FlowId and text; all buttons share one click
        /// command instance. Null or empty input gives an empty list.
        /// </summary>
        private List<Model.Support.SupportUserReplyButton> CreateReplyButtons(List<Model.Support.SupportUserReply> replies)
        {
            List<Model.Support.SupportUserReplyButton> supportUserReplyButtons = new List<Model.Support.SupportUserReplyButton>();
            if (replies?.Count > 0)
            {
                foreach (Model.Support.SupportUserReply reply in replies)
                {
                    Model.Support.SupportUserReplyButton button = new Model.Support.SupportUserReplyButton
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand,
                    };

                    supportUserReplyButtons.Add(button);
                }
            }
            return supportUserReplyButtons;
        }

        /// <summary>
        /// The service reports through callbacks rather than a return value; on success the reply
        /// buttons reach the view through OnOpenQuickSupportCommandSuccess.
        /// </summary>
        private async Task ExecuteSupportCommand()
        {
            await _supportService.GetShortcutStepAsync(Model.Support.Enums.SupportShortcutType.Onboarding, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(ISupportService.GetShortcutStepAsync));
        }

        /// <summary>
        /// Finds the tapped reply by FlowId among the replies from the last support load and sends
        /// its ActionText to analytics. The whole reply, serialized to JSON, becomes the support
        /// screen's navigation parameter.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(Model.Support.SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);
            Model.Support.SupportUserReply reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object>()
            {
                { AnalyticsEvents.parameter_link_title, reply.ActionText },
            });

            string navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Logs the tap and shows the menu at CoordinatesAndSizeTriggeringView with the items built
        /// in Initialize.
        /// </summary>
        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);
            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, ActionMenuItems, null);
            return Task.CompletedTask;
        }

        #region Private methods

        /// <summary>
        /// Keeps the replies so a later button tap can look up its full reply by FlowId; a null
        /// result gives a null title and no buttons.
        /// </summary>
        private Task GetSupportShortcutStepSuccess(Model.Support.SupportAppReply result)
        {
            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;
            List<Model.Support.SupportUserReplyButton> buttons = CreateReplyButtons(_userReplies);
            OnOpenQuickSupportCommandSuccess?.Invoke(this, buttons);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Requests the loader, which stays hidden while the verify timer runs, and starts a fetch
        /// whose callbacks clear it.
        /// </summary>
        private Task GetOnboardInfoAsync()
        {
            ShowBlockingLoader = true;
            return _onboardingService.GetOnboardingInfoAsync(OnGetOnboardingInfoAsyncSuccess, OnGetOnboardingInfoAsyncFailure);
        }

        /// <summary>
        /// Reads the stored navigation type by its description, passing NoProcess as the fallback,
        /// and NoProcess denies access. Finished and any unlisted type allow access; NotStarted
        /// allows it only when called from ViewAppeared.
        /// </summary>
        private async Task<bool> IsAllowedToBeOnPage(bool fromViewDidAppeared)
        {
            string onboardingNavigationTypeString = await _userSettingService.GetAsync(UserSettings.OnboardingNavigationType);
            OnboardingNavigationType onboardingNavigationType = onboardingNavigationTypeString.ToEnumFromDescription(OnboardingNavigationType.NoProcess);

            switch (onboardingNavigationType)
            {
                case OnboardingNavigationType.NoProcess:
                    return false;
                case OnboardingNavigationType.Finished:
                    return true;
                case OnboardingNavigationType.NotStarted:
                    return fromViewDidAppeared;

                default:
                    return true;
            }
        }

        #endregion

    }
}
