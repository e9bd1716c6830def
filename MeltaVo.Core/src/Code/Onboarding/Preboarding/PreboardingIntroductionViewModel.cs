/*
 * Drives the preboarding introduction screen. Each time the view appears it shows a blocking
 * loader and fetches the onboarding process info through success and failure callbacks. On success
 * the info is stored, its remaining-time text is pushed to the online overview view model and
 * shown here, and a "no process" result sends the user home. The online button then moves on to
 * the steps screen, goes back when the process has expired, or fetches again when no info is
 * stored yet. An action menu built in Initialize offers quick support, contact and close. Quick
 * support loads a shortcut step, turns its user replies into buttons delivered by an event, and a
 * tapped button opens the support view with the matching reply.
 */
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.ActionMenus;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Utils;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    public class PreboardingIntroductionViewModel : BaseViewModel
    {
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IActionMenuService _actionMenuService;
        private readonly ISupportService _supportService;
        /// <summary>
        /// Replies from the last quick-support result, kept so a tapped reply button can be matched
        /// back to its reply by FlowId.
        /// </summary>
        private List<SupportUserReply> _userReplies;
        /// <summary>
        /// Stays null until a fetch succeeds. While it is null, the online command fetches again
        /// and the body text uses the "?" fallback.
        /// </summary>
        private OnboardingProcessInfo _onboardingProcessInfo;
        private bool _showBlockingLoader;
        private bool _remainingTimeVisible = false;
        private List<ActionMenuItem> _actionMenuItems;
        /// <summary>
        /// Replaced on each run of OpenQuickSupportCommand, so the view can bind to the state of
        /// the latest quick-support load.
        /// </summary>
        private MvxNotifyTask _loadingQuickSupportTask;
        private string _quickSupportTitleText;

        public static string AnalyticsComponentName { get => ScreenAnalytics.PreboardingIntroduction; }
        /// <summary>
        /// Raised from GetSupportShortcutStepSuccess. The list is empty, never null, when the
        /// result has no replies.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
        /// <summary>
        /// Raised with null event args before a reply tap navigates to the support view.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;
        /// <summary>
        /// Substitutes "?" for the remaining time. It is used when no process info has been loaded.
        /// </summary>
        private string _errorRemainingText { get => TextService.Format(Messages.Messages.onboarding_preboarding_remainingtext, TextType.Body, "?"); }
        public string TitleText { get => TextService.Format(Messages.Messages.onboarding_preboarding_title, TextType.Title); }
        public string BodyText { get => TextService.Format(Messages.Messages.onboarding_preboarding_body, TextType.Body); }
        public string BodyRemainingText { get; set; }
        public string ButtonText { get => TextService.Format(Messages.Messages.onboarding_preboarding_online_button, TextType.Action); }
        public string ActionMenuHelpText { get => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action); }
        public string ActionMenuContactText { get => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action); }
        public string ActionMenuCloseText { get => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action); }
        public string AdminEndedMessage { get => TextService.Format(Messages.Messages.onboarding_ended_message, TextType.Body); }
        /// <summary>
        /// The OpcoOverrideString is cast to string to pick the value for the current opco. All
        /// three values are the same resource name here.
        /// </summary>
        public string ImageResource { get => (string)new OpcoOverrideString("preboarding_image", "preboarding_image", "preboarding_image"); }
        public string ImageResourceClock { get => "basic_warning"; }
        public string ImageResourceHelp { get => "basic_help"; }
        /// <summary>
        /// Each getter builds a new command instance on every read rather than caching one.
        /// </summary>
        public IMvxAsyncCommand OnlineOnboardingCommand { get => new MvxAsyncCommand(ExecuteOnlineOnboardingCommandAsync); }
        public IMvxAsyncCommand CommandShowActionMenu { get => new MvxAsyncCommand(ShowActionMenu); }
        public IMvxAsyncCommand CloseCommand { get => new MvxAsyncCommand(ExecuteCloseCommandAsync); }
        /// <summary>
        /// Running this command does not wait for the support call. It wraps ExecuteSupportCommand
        /// in an MvxNotifyTask and publishes that through LoadingQuickSupportTask.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand { get => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand)); }
        public IMvxAsyncCommand CloseQuickSupportCommand { get => new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand()); }
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand { get => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand); }
        public IMvxAsyncCommand ContactCommand { get => new MvxAsyncCommand(async () => await ExecuteContactCommand()); }

        /// <summary>
        /// The first two opco slots get brand colors. The third slot gets
        /// ColorUtils.UndefinedColor.
        /// </summary>
        public override Color PageBackgroundColor
        {
            get =>
                (Color)new OpcoOverrideColor(
                    SolneriaColors.BrandSenary,
                    RalrenorColors.UIGrey10,
                    ColorUtils.UndefinedColor);
        }

        public Color TextColor
        {
            get =>
                (Color)new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary, 
                    RalrenorColors.UIGrey60, 
                    PrinoraColors.UIWhite);
        }

        public Color IconColor
        {
            get =>
                (Color)new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary,
                    RalrenorColors.UIGrey60,
                    ColorUtils.UndefinedColor);
        }

        public Color HeaderButtonColor
        {
            get =>
                (Color)new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary, 
                    RalrenorColors.UIGrey60, 
                    PrinoraColors.BrandPrimary1);
        }

        /// <summary>
        /// True only for the first opco slot.
        /// </summary>
        public bool IsAlternative { get => (bool)new OpcoOverrideBool(true, false, false); }

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }

        public bool RemainingTimeVisible
        {
            get { return _remainingTimeVisible; }
            set
            {
                _remainingTimeVisible = value;
                RaisePropertyChanged(() => RemainingTimeVisible);
            }
        }

        public List<ActionMenuItem> ActionMenuItems
        {
            get
            {
                return _actionMenuItems;
            }
            set
            {
                _actionMenuItems = value;
                RaisePropertyChanged(() => ActionMenuItems);
            }
        }

        /// <summary>
        /// SetProperty raises a change notification only when the new task differs from the stored
        /// one.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }

        public string QuickSupportTitleText
        {
            get
            {
                return _quickSupportTitleText;
            }
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        /// <summary>
        /// Passed to the action menu service as the anchor area for the menu: a 30×30 box at (100,
        /// 100).
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        public PreboardingIntroductionViewModel(IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IActionMenuService actionMenuService,
            ISupportService supportService)
        {
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _actionMenuService = actionMenuService;
            _supportService = supportService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// The menu texts are read once here, so the items keep the text from initialization. Menu
        /// order is help, contact, close.
        /// </summary>
        public override Task Initialize()
        {
            ActionMenuItems = new List<ActionMenuItem>
            {
                new ActionMenuItem
                {
                    Text = ActionMenuHelpText,
                    ClickCommand = OpenQuickSupportCommand
                },
                new ActionMenuItem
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

            return base.Initialize();
        }

        /// <summary>
        /// The fetch runs on every appearance, so returning to this screen refreshes the info. The
        /// loader shown here is cleared by whichever callback runs.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            ShowBlockingLoader = true;
            await _onboardingService.GetOnboardingInfoAsync(OnGetOnboardingInfoAsyncSuccess, OnGetOnboardingInfoAsyncFailure);
        }

        /// <summary>
        /// Hides the loader in case the view leaves before a fetch callback has cleared it.
        /// </summary>
        public override void ViewDisappeared()
        {
            ShowBlockingLoader = false;
            base.ViewDisappeared();
        }

        /// <summary>
        /// Chooses among three cases: no info yet (fetch again), expired process (go back), or
        /// otherwise open the steps screen with the info serialized to JSON.
        /// </summary>
        private async Task ExecuteOnlineOnboardingCommandAsync()
        {
            if (_onboardingProcessInfo == null)
            {
                ShowBlockingLoader = true;
                await _onboardingService.GetOnboardingInfoAsync(OnGetOnboardingInfoAsyncSuccess, OnGetOnboardingInfoAsyncFailure);
            }
            else if (_onboardingProcessInfo.IsExpired())
            {
                await ExecuteBackCommand();
            }
            else
            {
                // "1.1" is the step label reported for this flow.
                AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "1.1", AnalyticsEvents.value_step_flow_name_preboarding);
                await NavigationService.Navigate<PreboardingIntroStepsViewModel, PreboardingIntroNavigationParameter>(new PreboardingIntroNavigationParameter()
                {
                    OnboardingInfoAsJson = JsonConverter.SerializeObject(_onboardingProcessInfo)
                });
            }
        }

        private Task ExecuteCloseCommandAsync()
        {
            // The cancel tap is logged before the view model is closed.
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            return NavigationService?.Close(this);
        }

        private async Task OnGetOnboardingInfoAsyncSuccess(OnboardingProcessInfo onboardingProcessInfo)
        {
            _onboardingProcessInfo = onboardingProcessInfo;

            // Update the static property of the next viewmodel
            OnlineOnboardingOverviewViewModel.OnboardingProcessRemainingText = _onboardingProcessInfo.GetRemainingText();

            // Update shown remaining text on preboarding
            SetBodyRemainingText();

            ShowBlockingLoader = false;

            // Only the NoProcess type acts here. For any other type the user stays on this screen
            // until they press the button.
            var navigationType = OnboardingMapper.GetOnboardingNavigationType(onboardingProcessInfo);
            if (navigationType == OnboardingNavigationType.NoProcess)
            {
                // Show toast
                await AppToastService.ShowToast(AdminEndedMessage, AnalyticsComponentName, ToastState.Success, ToastDuration.Medium);

                // Sync data
                await _onboardingService.Sync();

                // Navigate to home page
                await NavigationService.Navigate<HomeSubViewModel>();
            }
        }

        private async Task OnGetOnboardingInfoAsyncFailure(ServiceStatus serviceStatus)
        {
            // The stored info is left untouched here. If a fetch succeeded earlier, its remaining
            // text is shown again; otherwise the "?" fallback text is used.
            SetBodyRemainingText();

            ShowBlockingLoader = false;

            // The error handling is dispatched onto the main thread.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetOnboardingInfoAsync");
            }, true);
        }

        private void SetBodyRemainingText()
        {
            // BodyRemainingText is an auto-property that does not notify, so the change is raised
            // explicitly on the next line.
            BodyRemainingText = _onboardingProcessInfo == null ? _errorRemainingText : _onboardingProcessInfo.GetRemainingText();
            RaisePropertyChanged(() => BodyRemainingText);
            // Becomes visible after both success and failure, so the text area appears after the
            // first fetch finishes either way.
            RemainingTimeVisible = true;
        }

        private Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }

        private async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);
            // Opens the offline preboarding view with the Contact process type.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
        }

        /// <summary>
        /// Returns an empty list for null or empty input. Every button shares the same command and
        /// carries its reply's FlowId, which lets the handler find the reply again.
        /// </summary>
        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var replyButtons = new List<SupportUserReplyButton>();
            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {
                    replyButtons.Add(new SupportUserReplyButton()
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return replyButtons;
        }

        private async Task ExecuteSupportCommand()
        {
            // The support service reports its outcome through the two callbacks below instead of a
            // return value.
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_General, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            // nameof yields "GetShortcutStepAsync" as the label passed to the error handler.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_supportService.GetShortcutStepAsync));
        }

        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);
            // Picks the first stored reply whose FlowId matches the tapped button.
            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            // The analytics payload records the reply's action text as the link title.
            var payload = new Dictionary<string, object>
                { { AnalyticsEvents.parameter_link_title, reply.ActionText} };
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, payload);

            // The reply is serialized with the resolved IMvxJsonConverter and passed to
            // SupportViewModel as a string.
            string navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);
            // The menu is anchored at CoordinatesAndSizeTriggeringView and lists the items built
            // in Initialize. The service call is synchronous, so a completed task is returned.
            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, ActionMenuItems);
            return Task.CompletedTask;
        }

        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            // A null result leaves the title and replies null. The event is still raised, with an
            // empty button list.
            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;
            List<SupportUserReplyButton> replyButtons = CreateReplyButtons(_userReplies);
            OnOpenQuickSupportCommandSuccess?.Invoke(this, replyButtons);
            return Task.CompletedTask;
        }
    }
}
