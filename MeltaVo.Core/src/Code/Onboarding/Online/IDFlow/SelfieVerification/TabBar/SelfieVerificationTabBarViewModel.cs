/*
 * Runs a four-step selfie verification flow shown as tabs: two explanation pages, a camera page
 * and a review page. Initialize builds the tab list and action menu, and LoadTabsAsync opens every
 * tab's view model before showing the first one. Tabs and the back button send
 * OnlineOnboardingTabNavigationMessage messages that move CurrentIndex, and each move restyles the
 * header and page colours. The navigation subscription is held only while the view is shown and
 * the app is in the foreground; tokens make repeated subscribe or unsubscribe calls harmless.
 * Photo paths, the file requirement and header state go into and come back from the bundle, and
 * the action menu offers quick support, contact and a confirmed close.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Headers;
using MileFen.Core.Resources.Styles.NavigationBars;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Common.TabBar.Messages;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using Color = System.Drawing.Color;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar
{
    public class SelfieVerificationTabBarViewModel : BaseTabBarViewModel
    {
        /// <summary>
        /// Static so it can be read without an instance; GetAnalyticsComponentName returns it for
        /// this instance.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.TabbarSelfieVerification;
        
        readonly IDeviceInfoService _deviceInfoService;
        readonly IMvxMessenger _mvxMessenger;
        readonly IDialogService _dialogService;
        readonly IActionMenuService _actionMenuService;
        readonly ISupportService _supportService;
        readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// A null token means that subscription is not active; the subscribe and unsubscribe
        /// helpers below rely on this to stay idempotent.
        /// </summary>
        MvxSubscriptionToken _tokenNavigation;
        MvxSubscriptionToken _appToForegroundSubscriptionToken;
        MvxSubscriptionToken _appToBackgroundSubscriptionToken;
        /// <summary>
        /// True between ViewAppeared and ViewDisappeared; OnAppWentToForeground reads it to decide
        /// whether navigation messages should be handled again.
        /// </summary>
        bool _viewModelIsActive;
        
        /// <summary>
        /// Replies from the last successful quick-support fetch, searched by FlowId when a reply
        /// button is tapped.
        /// </summary>
        List<SupportUserReply> _userReplies;

        /// <summary>
        /// Static, so one value is shared by every instance and outlives this one; all four values
        /// plus the chosen document type are written to and read from the bundle.
        /// </summary>
        public static string FrontsidePhotoFilePath;
        public static string CroppedFrontsidePhotoFilePath;
        public static string SelfiePhotoFilePath;
        public static IdentificationFileRequirement FileRequirement;

        /// <summary>
        /// Only stores the dependencies; subscriptions and tab setup wait for Initialize.
        /// </summary>
        public SelfieVerificationTabBarViewModel(IDeviceInfoService deviceInfoService,
            IMvxMessenger mvxMessenger,
            IDialogService dialogService,
            IActionMenuService actionMenuService,
            ISupportService supportService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _deviceInfoService = deviceInfoService;
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
            _actionMenuService = actionMenuService;
            _supportService = supportService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// The back action records analytics, then steps back exactly as a PreviousStep message
        /// would.
        /// </summary>
        protected override Task ExecuteBackCommand() => OnBackButtonClicked();

        public override async Task Initialize()
        {
            // Subscribes before the tabs exist; the null-token check in
            // SubscribeToNavigationMessages makes the later call from ViewAppeared a no-op.
            await SubscribeToNavigationMessages();
            
            // List order fixes the indices: 0 part one, 1 part two, 2 camera, 3 review. All step
            // logic compares CurrentIndex against IndexOf these types rather than fixed numbers.
            Tabs = new List<Type>()
            {
                typeof(SelfieVerificationExplanationPartOneViewModel),
                typeof(SelfieVerificationExplanationPartTwoViewModel),
                typeof(SelfieVerificationCameraViewModel),
                typeof(SelfieVerificationReviewViewModel),
            }.ToImmutableList();

            // A requested start tab is honoured only if it is in the list; for example, the camera
            // type gives CurrentIndex 2. Any other value leaves CurrentIndex as it was.
            if (InitialTabType != null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }
            
            // Menu order is help (quick support), contact, close; the list is built once per
            // Initialize.
            ActionMenuItems = new List<ActionMenuItem>()
            {
                new ActionMenuItem()
                {
                    Text = ActionMenuHelpText,
                    ClickCommand = OpenQuickSupportCommand
                },
                new ActionMenuItem()
                {
                    Text = ActionMenuContactText,
                    ClickCommand = ContactCommand
                },
                new ActionMenuItem
                {
                    Text = ActionMenuCloseText,
                    ClickCommand = CloseCommand
                }
            };
            
            // Runs last, after Tabs and ActionMenuItems are set.
            await base.Initialize();
        }

        protected override async Task LoadTabsAsync()
        {
            // Opens all four tab view models at once and waits until every navigation has
            // completed.
            var tasks = new List<Task>()
            {
                NavigationService.Navigate<SelfieVerificationExplanationPartOneViewModel>(),
                NavigationService.Navigate<SelfieVerificationExplanationPartTwoViewModel>(),
                NavigationService.Navigate<SelfieVerificationCameraViewModel>(),
                NavigationService.Navigate<SelfieVerificationReviewViewModel>(),
            };
            await Task.WhenAll(tasks);
            
            // On Android only, a 100 ms pause sits between the completed navigations and marking
            // the tabs loaded.
            if (_deviceInfoService.RuntimePlatform is RuntimePlatform.Android)
            {
                await Task.Delay(100);
            }
            
            // TabsLoaded is set before the initial tab is shown. The header update comes after, so
            // a flow started on the camera tab gets the camera colours instead of the part-one
            // defaults.
            TabsLoaded = true;
            await ShowInitialTab();
            await UpdateHeaderTextAndVisiblilityForCurrentIndex();
        }
        
        
        #region TabBaseViewModel Functions

        /// <summary>
        /// When a child asks to close its parent, this whole flow is closed too.
        /// </summary>
        protected override async void OnCloseParent(SubViewCloseParentMessage message)
        {
            base.OnCloseParent(message);
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Keys are the nameof strings, so each key here must match its counterpart in
        /// ReloadFromBundle. ChosenIdentificationDocumentType is static on
        /// OnlineOnboardingOverviewViewModel and is carried along with this flow's state.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            
            SaveStateToBundle(bundle, nameof(IsHeaderVisible), IsHeaderVisible);
            SaveStateToBundle(bundle, nameof(HideDivider), HideDivider);
            SaveStateToBundle(bundle, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            SaveStateToBundle(bundle, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            SaveStateToBundle(bundle, nameof(PageBackgroundColor), PageBackgroundColor);
            SaveStateToBundle(bundle, nameof(QuickSupportTitleText), QuickSupportTitleText);
            SaveStateToBundle(bundle, nameof(ScreenTitleText), ScreenTitleText);
            SaveStateToBundle(bundle, nameof(FrontsidePhotoFilePath), FrontsidePhotoFilePath);
            SaveStateToBundle(bundle, nameof(CroppedFrontsidePhotoFilePath), CroppedFrontsidePhotoFilePath);
            SaveStateToBundle(bundle, nameof(SelfiePhotoFilePath), SelfiePhotoFilePath);
            SaveStateToBundle(bundle, nameof(FileRequirement), FileRequirement);
            SaveStateToBundle(bundle, nameof(OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType), OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType);
        }

        /// <summary>
        /// Restores the same values under the same keys written by SaveStateToBundle. The current
        /// value is passed in for each key, and static fields are overwritten for every instance.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            
            IsHeaderVisible = ReloadFromBundle(state, nameof(IsHeaderVisible), IsHeaderVisible);
            HideDivider = ReloadFromBundle(state, nameof(HideDivider), HideDivider);
            HeaderBackgroundColor = ReloadFromBundle(state, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            HeaderTextAndButtonTintColor = ReloadFromBundle(state, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            PageBackgroundColor = ReloadFromBundle(state, nameof(PageBackgroundColor), PageBackgroundColor);
            QuickSupportTitleText = ReloadFromBundle(state, nameof(QuickSupportTitleText), QuickSupportTitleText);
            ScreenTitleText = ReloadFromBundle(state, nameof(ScreenTitleText), ScreenTitleText);
            FrontsidePhotoFilePath = ReloadFromBundle(state, nameof(FrontsidePhotoFilePath), FrontsidePhotoFilePath);
            CroppedFrontsidePhotoFilePath = ReloadFromBundle(state, nameof(CroppedFrontsidePhotoFilePath), CroppedFrontsidePhotoFilePath);
            SelfiePhotoFilePath = ReloadFromBundle(state, nameof(SelfiePhotoFilePath), SelfiePhotoFilePath);
            FileRequirement = ReloadFromBundle(state, nameof(FileRequirement), FileRequirement);
            OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType = ReloadFromBundle(state, nameof(OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType), OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType);
        }

        /// <summary>
        /// Re-subscribes to both navigation and app lifecycle messages each time the view is shown;
        /// the token checks prevent duplicate handlers.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _viewModelIsActive = true;
            await SubscribeToNavigationMessages();
            await SubscribeToAppForegroundMessages();
        }

        /// <summary>
        /// Drops both subscriptions while the view is hidden, so navigation messages sent while
        /// another screen is on top do not move this flow.
        /// </summary>
        public override async void ViewDisappeared()
        {
            base.ViewDisappeared();
            _viewModelIsActive = false;
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
        }
        
        #endregion
        

        #region Subscriptions
        
        /// <summary>
        /// Routes tab messages. NextStep uses the sender's type, not CurrentIndex, to choose the
        /// next tab. A NavigationType value not listed here is ignored.
        /// </summary>
        async void OnTabsNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
        {
            switch (message.NavigationType)
            {
                case OnlineOnboardingTabNavigationType.PreviousStep:
                    await OnPreviousStep();
                    break;
                    
                case OnlineOnboardingTabNavigationType.NextStep:
                    await OnNextStep(message.Sender.GetType());
                    break;
                    
                case OnlineOnboardingTabNavigationType.Finish:
                    await OnFinish();
                    break;
                    
                case OnlineOnboardingTabNavigationType.FinishWithWarning:
                    await OnFinishWithWarning();
                    break;
            }
        }

        /// <summary>
        /// On return to the foreground, the navigation subscription is restored only if this view
        /// is showing; otherwise it is kept off.
        /// </summary>
        void OnAppWentToForeground(EnterForegroundMessage message)
        {
            if (_viewModelIsActive)
            {
                SubscribeToNavigationMessages();
            }
            else
            {
                UnsubscribeFromNavigationMessages();
            }
        }
        
        /// <summary>
        /// Always stops handling navigation messages in the background; OnAppWentToForeground
        /// decides whether to restore them.
        /// </summary>
        void OnAppWentToBackground(EnterBackgroundMessage message)
        {
            UnsubscribeFromNavigationMessages();
        }

        #endregion
        
        
        #region Tabs Validation and Header Text
        
        /// <summary>
        /// Used by the back action only: it records analytics, then delegates to OnPreviousStep.
        /// </summary>
        async Task OnBackButtonClicked()
        {
            SendAnalyticsBackEvent();
            await OnPreviousStep();
        }

        /// <summary>
        /// Steps back one tab, or closes the whole flow from part one. An index matching no tab
        /// throws.
        /// </summary>
        public async Task OnPreviousStep()
        {
            // On the first explanation page there is nowhere to go back to, so the flow closes
            // without a dialog.
            if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationExplanationPartOneViewModel)))
            {
                await OnFinish();
                return;
            }
            
            if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationExplanationPartTwoViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(SelfieVerificationExplanationPartOneViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationCameraViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(SelfieVerificationExplanationPartTwoViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationReviewViewModel)))
            {
                // Review goes back to part two and skips the camera: CurrentIndex 3 becomes 1.
                CurrentIndex = Tabs.IndexOf(typeof(SelfieVerificationExplanationPartTwoViewModel));
            }
            else
            {
                throw new InvalidOperationException();
            }
            
            await UpdateHeaderTextAndVisiblilityForCurrentIndex();
        }

        /// <summary>
        /// Advances based on which tab sent the message. For example, the camera tab's NextStep
        /// gives index 3 (review). An unknown sender type throws.
        /// </summary>
        public async Task OnNextStep(Type currentViewModelType)
        {
            if (currentViewModelType == typeof(SelfieVerificationExplanationPartOneViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(SelfieVerificationExplanationPartTwoViewModel));
            }
            else if (currentViewModelType == typeof(SelfieVerificationExplanationPartTwoViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(SelfieVerificationCameraViewModel));
            }
            else if (currentViewModelType == typeof(SelfieVerificationCameraViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(SelfieVerificationReviewViewModel));
            }
            else if (currentViewModelType == typeof(SelfieVerificationReviewViewModel))
            {
                // Finishing the review closes the flow directly, with no confirmation dialog.
                await OnFinish();
                return;
            }
            else
            {
                throw new InvalidOperationException();
            }
            
            await UpdateHeaderTextAndVisiblilityForCurrentIndex();
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. Every step clears the title and sets
        /// visibility, divider and three colours, so nothing left over from the previous step
        /// remains. An index matching no tab throws.
        /// </summary>
        Task UpdateHeaderTextAndVisiblilityForCurrentIndex()
        {
            ScreenTitleText = string.Empty;
            
            // Part one uses the same default colours as the field initialisers, so the first
            // render already matches this step.
            if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationExplanationPartOneViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = true;
                
                PageBackgroundColor = _defaultPageBackgroundColor;
                HeaderBackgroundColor = _defaultFirstHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationExplanationPartTwoViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;

                // Part two and review share the standard background and the shared header and
                // navigation bar style colours.
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationCameraViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = true;

                // The camera step uses its own page and header colours, with white text and
                // buttons on top.
                PageBackgroundColor = new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary,
                    RalrenorColors.UIGrey60,
                    PrinoraColors.BrandPrimary1);
                HeaderBackgroundColor = new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary,
                    RalrenorColors.UIGrey60,
                    PrinoraColors.BrandPrimary1);
                HeaderTextAndButtonTintColor = new OpcoOverrideColor(
                    SolneriaColors.UIWhite,
                    RalrenorColors.UIWhite,
                    PrinoraColors.UIWhite);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(SelfieVerificationReviewViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;

                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else
            {
                throw new InvalidOperationException();
            }
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// The menu's close item records a cancel event, then asks for confirmation instead of
        /// closing at once.
        /// </summary>
        Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            return OnFinishWithWarning();
        }

        /// <summary>
        /// Shows a two-button dialog: the positive button leads to OnFinish through
        /// OnFinishConfirmed, and the negative one does nothing.
        /// </summary>
        public async Task OnFinishWithWarning()
        {
            var dialogSettings = new DialogSettings
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, Code.Common.Services.Text.TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_close_body, Code.Common.Services.Text.TextType.Title),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_close_confirm, Code.Common.Services.Text.TextType.Title),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_close_cancel, Code.Common.Services.Text.TextType.Title),
            };

            await _dialogService.ShowDoubleButtonDialog(dialogSettings, OnFinishConfirmed, OnFinishCancelled);
        }

        /// <summary>
        /// Dismissing the dialog keeps the flow open; the checkbox state is not used.
        /// </summary>
        Task OnFinishCancelled(bool isChecked)
        {
            return Task.CompletedTask;
        }

        Task OnFinishConfirmed(bool isChecked)
        {
            return OnFinish();
        }

        /// <summary>
        /// Both subscriptions are removed before closing, so the closing instance handles no
        /// further tab or lifecycle messages.
        /// </summary>
        public async Task OnFinish()
        {
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
            await NavigationService.Close(this);
        }
        
        #endregion
        
        
        #region Subscriptions

        Task SubscribeToNavigationMessages()
        {
            // The MvvmCross messenger ties a subscription's life to its token, so the token is
            // kept in a field. The ??= subscribes only when no token is held.
            _tokenNavigation ??= _mvxMessenger.Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabsNavigationMessageReceived);
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Clears the token after unsubscribing so the next subscribe call creates a new
        /// subscription.
        /// </summary>
        Task UnsubscribeFromNavigationMessages()
        {
            if (_tokenNavigation != null)
            {
                _mvxMessenger.Unsubscribe<OnlineOnboardingTabNavigationMessage>(_tokenNavigation);
                _tokenNavigation = null;    
            }
            return Task.CompletedTask;
        }

        Task SubscribeToAppForegroundMessages()
        {
            // The null-conditional calls leave both tokens null if no messenger was injected.
            _appToForegroundSubscriptionToken ??= _mvxMessenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
            _appToBackgroundSubscriptionToken ??= _mvxMessenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);
            return Task.CompletedTask;
        }

        Task UnsubscribeFromAppForegroundMessages()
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
        /// Records analytics, then opens the offline preboarding screen in its contact mode.
        /// </summary>
        async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
        }

        /// <summary>
        /// Closing quick support needs no work here; the command simply completes.
        /// </summary>
        Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds one button per reply, copying ActionText and FlowId. Every button shares
        /// SupportUserReplyButtonCommand, which later finds the reply again by FlowId. A null or
        /// empty list gives an empty button list.
        /// </summary>
        List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var buttons = new List<SupportUserReplyButton>();

            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {
                    buttons.Add(new SupportUserReplyButton
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return buttons;
        }

        /// <summary>
        /// Fetches the onboarding ID support shortcut; the result comes back through the success or
        /// failure callback, not a return value.
        /// </summary>
        async Task ExecuteSupportCommand()
        {
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_ID, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        /// <summary>
        /// Hands the failed status to the shared error handler, labelled with the name of the
        /// service call.
        /// </summary>
        async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, "GetShortcutStepAsync");
        }

        /// <summary>
        /// Raises WillNavigateToSupportView first. It then looks up the reply in the last fetched
        /// replies by FlowId, logs its ActionText, and passes the reply to SupportViewModel as a
        /// JSON string.
        /// </summary>
        async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);
            
            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question,
                new Dictionary<string, object> { { AnalyticsEvents.parameter_link_title, reply.ActionText } });
            var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
                
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Anchors the menu at CoordinatesAndSizeTriggeringView with the items built in Initialize.
        /// </summary>
        Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);
            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView,
                ActionMenuItems);
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the quick-support title and remembers the replies for later lookups, then raises
        /// the event with one button per reply. A null result gives a null title, null replies and
        /// an empty button list.
        /// </summary>
        Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;

            var continueButton = CreateReplyButtons(_userReplies);

            OnOpenQuickSupportCommandSuccess?.Invoke(this, continueButton);

            return Task.CompletedTask;
        }
        
        
        
        /// <summary>
        /// Anchor passed to the action menu: x 100, y 100, width 30, height 30. It is a public
        /// field, so it can be reassigned to move the menu.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100,100,30,30);
        
        /// <summary>
        /// Initial values match the part-one styling that
        /// UpdateHeaderTextAndVisiblilityForCurrentIndex sets.
        /// </summary>
        bool _isHeaderVisible = true;
        bool _hideDivider = true;
        Color _pageBackgroundColor = _defaultPageBackgroundColor;
        Color _headerBackgroundColor = _defaultFirstHeaderBackgroundColor;
        Color _headerTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
        
        /// <summary>
        /// Static initialisers run before any instance exists, so the instance fields above can use
        /// these even though they are declared later.
        /// </summary>
        static readonly Color _defaultPageBackgroundColor = new OpcoOverrideColor(
            SolneriaColors.BrandSecondary,
            RalrenorColors.UIWhite,
            PrinoraColors.UIWhite);
        static readonly Color _defaultFirstHeaderBackgroundColor = new OpcoOverrideColor(
            SolneriaColors.BrandSecondary,
            RalrenorColors.UIWhite,
            PrinoraColors.UIWhite);
        static readonly Color _defaultFirstHeaderTextAndButtonTintColor = new OpcoOverrideColor(
            SolneriaColors.BrandTertiary,
            RalrenorColors.UIGrey60,
            PrinoraColors.BrandPrimary1);
        
        /// <summary>
        /// Taken from the shared header and navigation bar styles; used for part two and review.
        /// </summary>
        static readonly Color _defaultOtherHeaderBackgroundColor = HeaderStyle.BaseHeaderStyle.BackgroundColor;
        static readonly Color _defaultOtherHeaderTextAndButtonTintColor = NavigationBarStyles.NavigationBarStyle.TextAndButtonTintColor;

        string _screenTitleText;
        string _quickSupportTitleText;
        List<ActionMenuItem> _actionMenuItems;
        MvxNotifyTask _loadingQuickSupportTask;

        /// <summary>
        /// Menu labels are formatted through TextService on every read.
        /// </summary>
        public string ActionMenuHelpText =>
            TextService.Format(Messages.Messages.actions_menu_help_action,
                Code.Common.Services.Text.TextType.Action);

        public string ActionMenuContactText =>
            TextService.Format(Messages.Messages.actions_menu_contact_action,
                Code.Common.Services.Text.TextType.Action);

        public string ActionMenuCloseText =>
            TextService.Format(Messages.Messages.actions_menu_close_action,
                Code.Common.Services.Text.TextType.Action);

        public string ImageResourceHelp => "basic_help";

        /// <summary>
        /// Each read returns a new command wrapping ShowActionMenu.
        /// </summary>
        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);
        
        /// <summary>
        /// Wraps the support fetch in an MvxNotifyTask stored in LoadingQuickSupportTask, so
        /// bindings can observe whether the fetch is still running or has failed.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));

        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () =>
        {
            await ExecuteCloseQuickSupportCommand();
        });
        
        /// <summary>
        /// Target of every reply button created by CreateReplyButtons.
        /// </summary>
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(async () =>
        {
            await ExecuteContactCommand();
        });
        /// <summary>
        /// Bound to the close item in the action menu; it leads to the confirmation dialog.
        /// </summary>
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

        /// <summary>
        /// Raised after a successful quick-support fetch, carrying the reply buttons to display.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;

        /// <summary>
        /// Raised before each navigation to the support screen triggered by a reply button.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        /// <summary>
        /// Cleared on every step change, so no step currently shows a title.
        /// </summary>
        public string ScreenTitleText
        {
            get => _screenTitleText;
            set => SetProperty(ref _screenTitleText, value);
        }
        
        /// <summary>
        /// SetProperty raises a change notification only when the value actually differs; the same
        /// holds for the properties below.
        /// </summary>
        public bool IsHeaderVisible
        {
            get => _isHeaderVisible;
            set => SetProperty(ref _isHeaderVisible, value);
        }

        public bool HideDivider
        {
            get => _hideDivider;
            set => SetProperty(ref _hideDivider, value);
        }
        
        /// <summary>
        /// Restyled by UpdateHeaderTextAndVisiblilityForCurrentIndex and saved in the bundle, like
        /// the two header colours.
        /// </summary>
        public Color PageBackgroundColor
        {
            get => _pageBackgroundColor;
            set => SetProperty(ref _pageBackgroundColor, value);
        }
        
        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set => SetProperty(ref _headerBackgroundColor, value);
        }
        
        public Color HeaderTextAndButtonTintColor
        {
            get => _headerTextAndButtonTintColor;
            set => SetProperty(ref _headerTextAndButtonTintColor, value);
        }
        
        /// <summary>
        /// Set from the support reply's message text and saved in the bundle.
        /// </summary>
        public string QuickSupportTitleText
        {
            get => _quickSupportTitleText;
            set => SetProperty(ref _quickSupportTitleText, value);
        }

        public List<ActionMenuItem> ActionMenuItems
        {
            get => _actionMenuItems;
            set => SetProperty(ref _actionMenuItems, value);
        }

        /// <summary>
        /// Only OpenQuickSupportCommand assigns this, replacing the previous task on every tap.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }
    }
}
