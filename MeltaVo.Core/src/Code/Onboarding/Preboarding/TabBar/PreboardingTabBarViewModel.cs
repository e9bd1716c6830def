/*
 * Runs a three-tab preboarding flow (selection, document issued country, terms) and moves between
 * the tabs when tab navigation messages arrive through the messenger. From the last tab it leaves
 * for the online onboarding overview, and on a confirmed cancel it goes home. Initialize fills
 * Tabs and the action menu. LoadTabsAsync then opens all three tab view models, shows the initial
 * tab and sets the header text and support shortcut type from CurrentIndex. The navigation
 * subscription is held only while the view is visible and the app is in the foreground, tracked
 * through tokens and an active flag. The help menu entry fetches quick support content for the
 * current shortcut type and hands reply buttons to the view through an event, and tapping one
 * opens the support screen with that reply.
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
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;

public class PreboardingTabBarViewModel : BaseTabBarViewModel
{
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IMvxMessenger _mvxMessenger;
    private readonly IDialogService _dialogService;
    private readonly IActionMenuService _actionMenuService;
    private readonly ISupportService _supportService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

    /// <summary>
    /// Null while no navigation subscription is held; the subscribe and unsubscribe helpers test
    /// it, so repeated calls from Initialize, ViewAppeared and foreground events never register the
    /// handler twice.
    /// </summary>
    private MvxSubscriptionToken _tokenNavigation;
    private MvxSubscriptionToken _appToForegroundSubscriptionToken;
    private MvxSubscriptionToken _appToBackgroundSubscriptionToken;
    /// <summary>
    /// Set true by ViewAppeared and false by ViewDisappeared; the foreground handler reads it to
    /// decide whether the navigation subscription should come back.
    /// </summary>
    private bool _viewModelIsActive;

    /// <summary>
    /// Fixed anchor rectangle (x 100, y 100, width 30, height 30) handed to the action menu service
    /// when ShowActionMenu opens the menu.
    /// </summary>
    public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

    /// <summary>
    /// Replies from the most recent successful quick support fetch; reply button clicks look up
    /// their entry here by FlowId.
    /// </summary>
    private List<SupportUserReply> _userReplies;
    /// <summary>
    /// Set by UpdateHeaderTextForCurrentIndex and sent with each quick support request.
    /// </summary>
    private SupportShortcutType _supportShortcutType;
    private string _screenTitleText;
    private string _quickSupportTitleText;
    private List<ActionMenuItem> _actionMenuItems;
    private MvxNotifyTask _loadingQuickSupportTask;

    public static string AnalyticsComponentName => MeltaVo.Core.Code.Common.ScreenAnalytics.TabbarPreBoarding;

    /// <summary>
    /// Raised after a quick support fetch succeeds, carrying one button per reply, or an empty list
    /// when there are none.
    /// </summary>
    public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
    public event EventHandler WillNavigateToSupportView;

    public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);
    public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);
    public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);
    public string ImageResourceHelp => "basic_help";

    /// <summary>
    /// Each read of these command properties builds a new command instance; the action menu items
    /// keep the instances read during Initialize.
    /// </summary>
    public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);

    /// <summary>
    /// The support fetch is wrapped in an MvxNotifyTask stored in LoadingQuickSupportTask, so the
    /// view can bind to its progress and completion.
    /// </summary>
    public IMvxAsyncCommand OpenQuickSupportCommand => MileFen.Core.Utils.MvxUtils.CreateAsyncCommand(() => this.LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));
    public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand());
    public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);
    public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(async () => await ExecuteContactCommand());
    public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

    public string ScreenTitleText { get => _screenTitleText; set => SetProperty(ref _screenTitleText, value); }

    public string QuickSupportTitleText
    {
        get => _quickSupportTitleText;
        // Unlike SetProperty, this setter raises a change notification on every assignment, even
        // when the value is unchanged.
        set
        {
            _quickSupportTitleText = value;
            RaisePropertyChanged(() => QuickSupportTitleText);
        }
    }

    public List<ActionMenuItem> ActionMenuItems
    {
        get => _actionMenuItems;
        // Raises a change notification on every assignment, including the same list instance
        // again.
        set
        {
            _actionMenuItems = value;
            RaisePropertyChanged(nameof(ActionMenuItems));
        }
    }

    /// <summary>
    /// The private setter means only OpenQuickSupportCommand replaces this, once per help tap.
    /// </summary>
    public MvxNotifyTask LoadingQuickSupportTask { get => _loadingQuickSupportTask; private set => SetProperty(ref _loadingQuickSupportTask, value); }

    /// <summary>
    /// Only stores the services; subscriptions, tabs and menu items are set up later in Initialize.
    /// </summary>
    public PreboardingTabBarViewModel(MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService deviceInfoService,
        IMvxMessenger mvxMessenger,
        MileFen.Core.Services.Dialogs.IDialogService dialogService,
        MileFen.Core.Services.ActionMenus.IActionMenuService actionMenuService,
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

    public override async Task Initialize()
    {
        // Subscribing here means messages that arrive before the view first appears are handled;
        // the token check turns the later call in ViewAppeared into a no-op.
        await SubscribeToNavigationMessages();

        // List order defines step order: index 0 selection, 1 issued country, 2 terms. The step
        // logic below finds each index by type.
        Tabs = ImmutableList.Create<Type>(typeof(PreboardingSelectionViewModel), typeof(PreboardingDocumentIssuedCountrySubViewModel), typeof(PreboardingTermsViewModel));
        // An InitialTabType missing from the list is ignored, and CurrentIndex keeps its existing
        // value.
        if (InitialTabType != null && Tabs.Contains(InitialTabType))
        {
            CurrentIndex = Tabs.IndexOf(InitialTabType);
        }

        // Help, contact and close, in display order; each entry keeps the command instance created
        // at this point.
        ActionMenuItems = new List<ActionMenuItem>
        {
            new ActionMenuItem() { Text = ActionMenuHelpText, ClickCommand = OpenQuickSupportCommand },
            new ActionMenuItem() { Text = ActionMenuContactText, ClickCommand = ContactCommand },
            new ActionMenuItem() { Text = ActionMenuCloseText, ClickCommand = CloseCommand }
        };

        // Called last, so Tabs and ActionMenuItems are already set when the base initialization
        // runs.
        await base.Initialize();
    }

    protected override async Task LoadTabsAsync()
    {
        // All three tab view models are navigated to at once and awaited together; if one of them
        // faults, WhenAll throws and the steps after it are skipped.
        var tasks = new List<Task>
        {
            NavigationService.Navigate<PreboardingSelectionViewModel>(),
            NavigationService.Navigate<PreboardingDocumentIssuedCountrySubViewModel>(),
            NavigationService.Navigate<PreboardingTermsViewModel>()
        };

        await Task.WhenAll(tasks);

        // On Android a further 100 ms pause follows before the tabs are marked loaded and the
        // initial tab is shown.
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            await Task.Delay(100);
        }

        TabsLoaded = true;
        await ShowInitialTab();
        // Header text and support shortcut type are set from CurrentIndex as it stands after the
        // initial tab is shown.
        await UpdateHeaderTextForCurrentIndex();
    }

    /// <summary>
    /// Adds only ScreenTitleText to the state the base class saves; ReloadFromBundle reads it back
    /// under the same key.
    /// </summary>
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        SaveStateToBundle(bundle, nameof(ScreenTitleText), ScreenTitleText);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        ScreenTitleText = ReloadFromBundle(state, nameof(ScreenTitleText), ScreenTitleText);
    }

    /// <summary>
    /// Marks the view model active and restores both subscriptions; each helper checks its token,
    /// so repeated appearances add no duplicates.
    /// </summary>
    public override async void ViewAppeared()
    {
        base.ViewAppeared();

        _viewModelIsActive = true;
        await SubscribeToNavigationMessages();
        await SubscribeToAppForegroundMessages();
    }

    /// <summary>
    /// Drops every subscription while the view is hidden, so tab navigation messages are ignored
    /// until it appears again.
    /// </summary>
    public override async void ViewDisappeared()
    {
        base.ViewDisappeared();

        _viewModelIsActive = false;
        await UnsubscribeFromNavigationMessages();
        await UnsubscribeFromAppForegroundMessages();
    }

    /// <summary>
    /// A back action logs an analytics back event, then steps one tab back, or closes the screen
    /// from the first tab.
    /// </summary>
    protected override Task ExecuteBackCommand()
    {
        SendAnalyticsBackEvent();
        return OnPreviousStep();
    }

    /// <summary>
    /// NextStep uses the sender's runtime type, so the tab advanced from depends on which tab sent
    /// the message, not on CurrentIndex. Navigation types not listed here do nothing.
    /// </summary>
    private async void OnTabNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
    {
        switch (message.NavigationType)
        {
            case OnlineOnboardingTabNavigationType.PreviousStep:
                await OnPreviousStep();
                break;

            case OnlineOnboardingTabNavigationType.NextStep:
                await OnNextStep(message.Sender?.GetType());
                break;

            case OnlineOnboardingTabNavigationType.BackToHome:
                await OnBackToHome();
                break;
        }
    }

    /// <summary>
    /// On return to the foreground, the navigation subscription comes back only if the view is
    /// still active; otherwise any held subscription is dropped.
    /// </summary>
    private void OnAppWentToForeground(EnterForegroundMessage message)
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
    /// Only the navigation subscription is dropped in the background; the foreground subscription
    /// stays, so the app's return can still be observed.
    /// </summary>
    private void OnAppWentToBackground(EnterBackgroundMessage message)
    {
        UnsubscribeFromNavigationMessages();
    }

    private Task SubscribeToNavigationMessages()
    {
        if (_tokenNavigation == null)
        {
            _tokenNavigation = _mvxMessenger.Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabNavigationMessageReceived);
        }

        return Task.CompletedTask;
    }

    private Task UnsubscribeFromNavigationMessages()
    {
        if (_tokenNavigation != null)
        {
            _mvxMessenger.Unsubscribe<OnlineOnboardingTabNavigationMessage>(_tokenNavigation);
            _tokenNavigation = null;
        }

        return Task.CompletedTask;
    }

    private Task SubscribeToAppForegroundMessages()
    {
        if (_appToForegroundSubscriptionToken == null)
        {
            _appToForegroundSubscriptionToken = _mvxMessenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
        }

        if (_appToBackgroundSubscriptionToken == null)
        {
            _appToBackgroundSubscriptionToken = _mvxMessenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);
        }

        return Task.CompletedTask;
    }

    private Task UnsubscribeFromAppForegroundMessages()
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

    /// <summary>
    /// Example: on the terms tab (index 2) this sets CurrentIndex to 1 and refreshes the header; on
    /// the selection tab the screen closes instead and the header is left as it was.
    /// </summary>
    public async Task OnPreviousStep()
    {
        if (CurrentIndex == Tabs.IndexOf(typeof(PreboardingSelectionViewModel)))
        {
            await UnsubscribeFromNavigationMessages();
            await NavigationService.Close(this);
            return;
        }
        if (CurrentIndex == Tabs.IndexOf(typeof(PreboardingDocumentIssuedCountrySubViewModel)))
        {
            CurrentIndex = Tabs.IndexOf(typeof(PreboardingSelectionViewModel));
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(PreboardingTermsViewModel)))
        {
            CurrentIndex = Tabs.IndexOf(typeof(PreboardingDocumentIssuedCountrySubViewModel));
        }

        await UpdateHeaderTextForCurrentIndex();
    }

    /// <summary>
    /// A null or unknown type matches no branch, so only the header is refreshed. From the terms
    /// tab the flow leaves for the online onboarding overview without changing CurrentIndex.
    /// </summary>
    public async Task OnNextStep(Type currentViewModelType)
    {
        if (currentViewModelType == typeof(PreboardingSelectionViewModel))
        {
            CurrentIndex = Tabs.IndexOf(typeof(PreboardingDocumentIssuedCountrySubViewModel));
        }
        else if (currentViewModelType == typeof(PreboardingDocumentIssuedCountrySubViewModel))
        {
            CurrentIndex = Tabs.IndexOf(typeof(PreboardingTermsViewModel));
        }
        else if (currentViewModelType == typeof(PreboardingTermsViewModel))
        {
            await UnsubscribeFromNavigationMessages();
            await NavigationService.Navigate<OnlineOnboardingOverviewViewModel>();
            return;
        }

        await UpdateHeaderTextForCurrentIndex();
    }

    /// <summary>
    /// Each tab currently selects the Onboarding_General shortcut; only the terms tab shows a title
    /// and the others clear it. An index matching no tab leaves both values untouched.
    /// </summary>
    private Task UpdateHeaderTextForCurrentIndex()
    {
        if (CurrentIndex == Tabs.IndexOf(typeof(PreboardingSelectionViewModel)))
        {
            _supportShortcutType = SupportShortcutType.Onboarding_General;
            ScreenTitleText = string.Empty;
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(PreboardingDocumentIssuedCountrySubViewModel)))
        {
            _supportShortcutType = SupportShortcutType.Onboarding_General;
            ScreenTitleText = string.Empty;
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(PreboardingTermsViewModel)))
        {
            _supportShortcutType = SupportShortcutType.Onboarding_General;
            ScreenTitleText = TextService.Format(Messages.Messages.preboarding_terms_header_title, TextType.Title);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Both subscriptions are dropped before leaving, so this view model no longer reacts to tab or
    /// app lifecycle messages once home is shown.
    /// </summary>
    private async Task OnBackToHome()
    {
        await UnsubscribeFromNavigationMessages();
        await UnsubscribeFromAppForegroundMessages();
        await NavigationService.Navigate<HomeSubViewModel>();
    }

    /// <summary>
    /// Asks for confirmation before abandoning preboarding: confirming runs OnBackToHome,
    /// cancelling does nothing.
    /// </summary>
    public async Task OnFinishWithWarning()
    {
        await _dialogService.ShowDoubleButtonDialog(
            new DialogSettings
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_preboarding_close_body, TextType.Title),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_preboarding_close_confirm, TextType.Title),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_preboarding_close_cancel, TextType.Title)
            },
            OnFinishConfirmed,
            OnFinishCancelled,
            null,
            false);
    }

    private Task OnFinishCancelled(bool isChecked)
    {
        return Task.CompletedTask;
    }

    private Task OnFinishConfirmed(bool isChecked)
    {
        return OnBackToHome();
    }

    /// <summary>
    /// Unlike OnFinishWithWarning, this closes the screen directly without a dialog, after dropping
    /// both subscriptions.
    /// </summary>
    public async Task OnFinish()
    {
        await UnsubscribeFromNavigationMessages();
        await UnsubscribeFromAppForegroundMessages();
        await NavigationService.Close(this);
    }

    /// <summary>
    /// Logs the tap, then opens the offline preboarding screen in its Contact mode.
    /// </summary>
    private async Task ExecuteContactCommand()
    {
        SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);
        await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
    }

    private Task ExecuteCloseQuickSupportCommand()
    {
        return Task.CompletedTask;
    }

    private async Task ExecuteCloseCommandAsync()
    {
        SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
        await OnFinishWithWarning();
    }


    /// <summary>
    /// A null or empty list yields an empty button list. Every button shares the same reply command
    /// and carries its reply's FlowId, so a click can be matched back to its reply.
    /// </summary>
    private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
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
    /// The result comes through callbacks rather than a return value: success fills the quick
    /// support state, and failure goes to the shared error handler.
    /// </summary>
    private async Task ExecuteSupportCommand()
    {
        await _supportService.GetShortcutStepAsync(_supportShortcutType, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
    }

    private async Task GetSupportShortcutStepFailure(ServiceStatus status)
    {
        // The string names the failed call for the error handling service.
        await _serviceErrorHandlingService.HandleErrorServiceResponse(status, "GetShortcutStepAsync");
    }

    /// <summary>
    /// The event is raised before the reply lookup and navigation, so the view can react first.
    /// </summary>
    private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
    {
        WillNavigateToSupportView?.Invoke(this, null);

        // Matches by FlowId against the replies from the last fetch; if two replies share a
        // FlowId, the first one wins.
        var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);
        SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object> { { AnalyticsEvents.parameter_link_title, reply.ActionText } });

        // The reply reaches SupportViewModel as a JSON string produced by the resolved
        // IMvxJsonConverter, not as an object.
        var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
        await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
    }


    /// <summary>
    /// Logs the menu tap and shows the menu anchored at CoordinatesAndSizeTriggeringView; the menu
    /// call is not awaited here.
    /// </summary>
    private Task ShowActionMenu()
    {
        SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);
        _actionMenuService.ShowActionMenu(this.CoordinatesAndSizeTriggeringView, ActionMenuItems);

        return Task.CompletedTask;
    }

    /// <summary>
    /// A null result sets the title and replies to null, and the event is still raised with an
    /// empty button list.
    /// </summary>
    private Task GetSupportShortcutStepSuccess(SupportAppReply result)
    {
        QuickSupportTitleText = result?.MessageText;
        _userReplies = result?.UserReplies;

        var buttons = CreateReplyButtons(_userReplies);
        OnOpenQuickSupportCommandSuccess?.Invoke(this, buttons);

        return Task.CompletedTask;
    }
}
