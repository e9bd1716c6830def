/*
 * Hosts a three-tab onboarding flow whose tabs, in order, are VUDIntroductionSubViewModel,
 * VUDExplanationSubViewModel and VUDConfirmationSubViewModel. It moves between them when
 * OnlineOnboardingTabNavigationMessage instances arrive through the MvvmCross messenger. Each step
 * change updates CurrentIndex, the static CurrentViewModelType and a set of bindable header
 * properties (colors, divider, title) chosen for that tab. The navigation subscription is kept
 * only while the view is visible and the app is in the foreground, and it is dropped before the
 * view model closes itself. A header action menu offers quick support, a contact screen and a
 * close action that asks for confirmation first.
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
using MileFen.Core.Models.Molecules.ActionMenus;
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
using MeltaVo.Core.Code.Common.Services.Text;

using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.TabBar;

/// <summary>
/// Tabs, CurrentIndex, InitialTabType, TabsLoaded, ShowInitialTab, NavigationService, TextService
/// and SendAnalytics are inherited, and this class reads and writes them to drive the three-step
/// flow.
/// </summary>
public class VUDTabBarViewModel : BaseTabBarViewModel
{
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IMvxMessenger _mvxMessenger;
    private readonly IDialogService _dialogService;
    private readonly IActionMenuService _actionMenuService;
    private readonly ISupportService _supportService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    /// <summary>
    /// A non-null token means the navigation subscription is live. The ??= in
    /// SubscribeToNavigationMessages therefore never subscribes twice, and unsubscribing resets the
    /// token to null so a later subscribe can run again.
    /// </summary>
    private MvxSubscriptionToken _tokenNavigation;
    /// <summary>
    /// These two tokens follow the same null-means-unsubscribed rule as _tokenNavigation. They are
    /// managed together by the foreground subscribe and unsubscribe helpers.
    /// </summary>
    private MvxSubscriptionToken _appToForegroundSubscriptionToken;
    private MvxSubscriptionToken _appToBackgroundSubscriptionToken;
    /// <summary>
    /// Set true in ViewAppeared and false in ViewDisappeared. OnAppWentToForeground reads it to
    /// decide between resubscribing to navigation messages and staying unsubscribed.
    /// </summary>
    private bool _viewModelIsActive;
    /// <summary>
    /// Holds the replies from the latest successful quick-support fetch. A tapped reply button is
    /// matched back to its reply by FlowId against this list.
    /// </summary>
    private List<SupportUserReply> _userReplies;
    /// <summary>
    /// Static, so every instance shares one value. It is rewritten after each index change, and it
    /// keeps its previous value when CurrentIndex matches none of the three tabs.
    /// </summary>
    public static Type CurrentViewModelType;

    // Action Menu positioning
    public Rectangle CoordinatesAndSizeTriggeringView = new(100, 100, 30, 30);

    // Screen Properties
    public static string AnalyticsComponentName => ScreenAnalytics.TabbarVud;

    /// <summary>
    /// Maps CurrentIndex to the analytics name of the visible tab. For example, index 1 is the
    /// explanation tab's name, and an index that matches no tab, such as -1, gives null.
    /// </summary>
    private string _currentAnalyticsComponentName
    {
        get
        {
            var screenAnalytics = string.Empty;
            if (CurrentIndex == Tabs.IndexOf(typeof(VUDIntroductionSubViewModel)))
            {
                screenAnalytics = VUDIntroductionSubViewModel.AnalyticsComponentName;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(VUDExplanationSubViewModel)))
            {
                screenAnalytics = VUDExplanationSubViewModel.AnalyticsComponentName;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(VUDConfirmationSubViewModel)))
            {
                screenAnalytics = VUDConfirmationSubViewModel.AnalyticsComponentName;
            }
            else
            {
                return null;
            }

            return screenAnalytics;
        }
    }

    // Header
    private static readonly Color _defaultFirstPageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary,
                                                                                           RalrenorColors.UIGrey10,
                                                                                           PrinoraColors.BrandPrimary1);

    private static readonly Color _defaultFirstHeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary,
                                                                                             RalrenorColors.UIGrey10,
                                                                                             PrinoraColors.BrandPrimary1);

    private static readonly Color _defaultFirstHeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary,
                                                                                                    RalrenorColors.UIGrey60,
                                                                                                    PrinoraColors.BrandPrimary1);

    /// <summary>
    /// Tabs after the first take these shared header and navigation bar style colors instead of the
    /// three first-tab colors above.
    /// </summary>
    private static readonly Color _defaultOtherHeaderBackgroundColor = HeaderStyle.BaseHeaderStyle.BackgroundColor;
    private static readonly Color _defaultOtherHeaderTextAndButtonTintColor = NavigationBarStyles.NavigationBarStyle.TextAndButtonTintColor;

    /// <summary>
    /// Raised with the reply buttons built after a quick-support fetch succeeds. The list is empty,
    /// not null, when the reply held no user replies.
    /// </summary>
    public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
    /// <summary>
    /// Raised with null event args at the start of a reply-button tap, before the reply is looked
    /// up and the support screen is opened.
    /// </summary>
    public event EventHandler WillNavigateToSupportView;

    private string _imageResourceBack = "arrows_chevron_left";
    private string _imageResourceClose = "basic_close";

    /// <summary>
    /// These defaults equal the first-tab styling applied in
    /// UpdateHeaderTextAndBackgroundColorForCurrentIndex, so the header starts in the introduction
    /// look before the first update runs.
    /// </summary>
    private bool _hideDivider = true;
    private Color _pageBackgroundColor = _defaultFirstPageBackgroundColor;
    private Color _headerBackgroundColor = _defaultFirstHeaderBackgroundColor;
    private Color _headerTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;

    private string _screenTitleText;
    private string _quickSupportTitleText;
    private List<ActionMenuItem> _actionMenuItems;

    public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);

    public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);

    public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);

    public string ImageResourceHelp => "basic_help";

    /// <summary>
    /// The fetch is wrapped in an MvxNotifyTask and stored in LoadingQuickSupportTask, so the view
    /// can bind to its running or faulted state. Like the other command properties, every read
    /// builds a new command, and ActionMenuItems keeps the instances read once in Initialize.
    /// </summary>
    public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));

    public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(ExecuteCloseQuickSupportCommand);

    public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(ExecuteContactCommand);

    public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);

    /// <summary>
    /// Each read creates a separate command around the same handler, so every reply button made in
    /// CreateReplyButtons carries its own instance.
    /// </summary>
    public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

    public string ScreenTitleText
    {
        get => _screenTitleText;
        set
        {
            // SetProperty raises PropertyChanged only when the new value differs from the stored
            // one.
            SetProperty(ref _screenTitleText, value);
        }
    }

    public string ImageResourceBack
    {
        get => _imageResourceBack;
        set
        {
            SetProperty(ref _imageResourceBack, value);
        }
    }

    public string ImageResourceClose
    {
        get => _imageResourceClose;
        set
        {
            SetProperty(ref _imageResourceClose, value);
        }
    }

    public bool HideDivider
    {
        get => _hideDivider;
        set
        {
            SetProperty(ref _hideDivider, value);
        }
    }

    public Color PageBackgroundColor
    {
        get => _pageBackgroundColor;
        set => SetProperty(ref _pageBackgroundColor, value);
    }

    public Color HeaderBackgroundColor
    {
        get => _headerBackgroundColor;
        set
        {
            SetProperty(ref _headerBackgroundColor, value);
        }
    }

    public Color HeaderTextAndButtonTintColor
    {
        get => _headerTextAndButtonTintColor;
        set
        {
            SetProperty(ref _headerTextAndButtonTintColor, value);
        }
    }

    public string QuickSupportTitleText
    {
        get => _quickSupportTitleText;
        set
        {
            // Unlike the SetProperty-based properties, this setter raises PropertyChanged on every
            // assignment, even when the value is unchanged.
            _quickSupportTitleText = value;
            RaisePropertyChanged(() => QuickSupportTitleText);
        }
    }

    public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

    public List<ActionMenuItem> ActionMenuItems
    {
        get => _actionMenuItems;
        set
        {
            _actionMenuItems = value;
            RaisePropertyChanged(() => ActionMenuItems);
        }
    }

    /// <summary>
    /// Only OpenQuickSupportCommand assigns this, through the private setter, each time quick
    /// support is opened.
    /// </summary>
    public MvxNotifyTask LoadingQuickSupportTask
    {
        get => _loadingQuickSupportTask;
        private set => SetProperty(ref _loadingQuickSupportTask, value);
    }

    private MvxNotifyTask _loadingQuickSupportTask;

    /// <summary>
    /// Only stores the injected services. Message subscriptions start in Initialize and
    /// ViewAppeared.
    /// </summary>
    public VUDTabBarViewModel(IDeviceInfoService deviceInfoService,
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

    /// <summary>
    /// Uses the same index-to-type checks as the header update. The three branches rely on Tabs
    /// listing each type exactly once, and no branch runs for an unmatched index.
    /// </summary>
    private void SetCurrentViewModelType()
    {
        if (CurrentIndex == Tabs.IndexOf(typeof(VUDIntroductionSubViewModel)))
        {
            CurrentViewModelType = typeof(VUDIntroductionSubViewModel);
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(VUDExplanationSubViewModel)))
        {
            CurrentViewModelType = typeof(VUDExplanationSubViewModel);
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(VUDConfirmationSubViewModel)))
        {
            CurrentViewModelType = typeof(VUDConfirmationSubViewModel);
        }
    }

    /// <summary>
    /// Returns the tab bar's own name, not the per-tab name that _currentAnalyticsComponentName
    /// computes.
    /// </summary>
    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    /// <summary>
    /// Back sends the back analytics event and then steps backwards, so pressing back on the
    /// introduction tab closes the whole flow.
    /// </summary>
    protected override Task ExecuteBackCommand() => OnBackButtonClicked();

    public override async Task Initialize()
    {
        // Safe to repeat: ViewAppeared calls the same helper later, and the null-coalescing token
        // assignment keeps it to one subscription.
        await SubscribeToNavigationMessages();

        // Fixes the tab order as 0 introduction, 1 explanation, 2 confirmation. Every IndexOf
        // lookup in this class depends on this order.
        Tabs = new List<Type>
        {
            typeof(VUDIntroductionSubViewModel),
            typeof(VUDExplanationSubViewModel),
            typeof(VUDConfirmationSubViewModel)
        }.ToImmutableList();

        // An InitialTabType that is null or not one of the three types leaves CurrentIndex and
        // CurrentViewModelType unchanged.
        if (InitialTabType != null && Tabs.Contains(InitialTabType))
        {
            CurrentIndex = Tabs.IndexOf(InitialTabType);
            SetCurrentViewModelType();
        }

        // The menu's order here is the order of its entries: help, contact, close. Each command
        // instance is captured once at this point.
        ActionMenuItems = new List<ActionMenuItem>
        {
            new ()
            {
                Text = ActionMenuHelpText,
                ClickCommand = OpenQuickSupportCommand
            },
            new ()
            {
                Text = ActionMenuContactText,
                ClickCommand = ContactCommand
            },
            new ()
            {
                Text = ActionMenuCloseText,
                ClickCommand = CloseCommand
            },
        };

        await base.Initialize();
        // Runs after base initialization, so header colors and title reflect whatever CurrentIndex
        // holds once initialization is done.
        await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
    }

    /// <summary>
    /// Starts navigation to all three sub-view-models at once, instead of one after another, and
    /// waits for all of them to finish before the tabs count as loaded.
    /// </summary>
    protected override async Task LoadTabsAsync()
    {
        var tasks = new List<Task>
        {
            NavigationService.Navigate<VUDIntroductionSubViewModel>(),
            NavigationService.Navigate<VUDExplanationSubViewModel>(),
            NavigationService.Navigate<VUDConfirmationSubViewModel>()
        };

        await Task.WhenAll(tasks);

        // On Android only, a further 100 ms wait comes between loading the tabs and showing the
        // initial tab.
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            await Task.Delay(100);
        }

        // TabsLoaded is set before ShowInitialTab runs.
        TabsLoaded = true;
        await ShowInitialTab();
    }

    /// <summary>
    /// Each header property is stored under its own nameof key. The same keys are read back in
    /// ReloadFromBundle, so renaming a property changes its key in both places.
    /// </summary>
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        SaveStateToBundle(bundle, nameof(HideDivider), HideDivider);
        SaveStateToBundle(bundle, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
        SaveStateToBundle(bundle, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
        SaveStateToBundle(bundle, nameof(PageBackgroundColor), PageBackgroundColor);
        SaveStateToBundle(bundle, nameof(QuickSupportTitleText), QuickSupportTitleText);
        SaveStateToBundle(bundle, nameof(ScreenTitleText), ScreenTitleText);
        SaveStateToBundle(bundle, nameof(ImageResourceBack), ImageResourceBack);
        SaveStateToBundle(bundle, nameof(ImageResourceClose), ImageResourceClose);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        // The current property value is passed alongside each key and assigned back through the
        // setters, so restored values raise PropertyChanged for bound views.
        HideDivider = this.ReloadFromBundle(state, nameof(HideDivider), HideDivider);
        HeaderBackgroundColor = this.ReloadFromBundle(state, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
        HeaderTextAndButtonTintColor = this.ReloadFromBundle(state, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
        PageBackgroundColor = this.ReloadFromBundle(state, nameof(PageBackgroundColor), PageBackgroundColor);
        QuickSupportTitleText = this.ReloadFromBundle(state, nameof(QuickSupportTitleText), QuickSupportTitleText);
        ScreenTitleText = this.ReloadFromBundle(state, nameof(ScreenTitleText), ScreenTitleText);
        ImageResourceBack = this.ReloadFromBundle(state, nameof(ImageResourceBack), ImageResourceBack);
        ImageResourceClose = this.ReloadFromBundle(state, nameof(ImageResourceClose), ImageResourceClose);
    }

    /// <summary>
    /// Marks the view model active and restores both subscriptions. The token guards make this a
    /// no-op for subscriptions that already exist.
    /// </summary>
    public override async void ViewAppeared()
    {
        base.ViewAppeared();
        _viewModelIsActive = true;
        await SubscribeToNavigationMessages();
        await SubscribeToAppForegroundMessages();
    }

    /// <summary>
    /// Drops the navigation subscription and both foreground/background subscriptions, so no step
    /// messages are handled while the view is hidden.
    /// </summary>
    public override async void ViewDisappeared()
    {
        base.ViewDisappeared();
        _viewModelIsActive = false;
        await UnsubscribeFromNavigationMessages();
        await UnsubscribeFromAppForegroundMessages();
    }

    /// <summary>
    /// NextStep decides by the sender's runtime type, not by CurrentIndex, while PreviousStep works
    /// from CurrentIndex. Any other navigation type is ignored.
    /// </summary>
    private async void OnTabsNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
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
    /// Coming back to the foreground resubscribes only if the view is still visible. Otherwise it
    /// makes sure the navigation subscription stays off.
    /// </summary>
    private void OnAppWentToForeground(EnterForegroundMessage message)
    {
        if (_viewModelIsActive)
        {
            _ = SubscribeToNavigationMessages();
        }
        else
        {
            _ = UnsubscribeFromNavigationMessages();
        }
    }

    /// <summary>
    /// Only the navigation subscription is dropped here. The foreground and background
    /// subscriptions stay live so that OnAppWentToForeground can restore it later.
    /// </summary>
    private void OnAppWentToBackground(EnterBackgroundMessage message)
    {
        _ = UnsubscribeFromNavigationMessages();
    }

    private async Task OnBackButtonClicked()
    {
        SendAnalyticsBackEvent();
        await OnPreviousStep();
    }

    /// <summary>
    /// Steps back one tab by index. From confirmation (2) it goes to explanation (1), from
    /// explanation (1) to introduction (0), and from introduction it closes the flow instead.
    /// </summary>
    public async Task OnPreviousStep()
    {
        if (CurrentIndex == Tabs.IndexOf(typeof(VUDIntroductionSubViewModel)))
        {
            await OnFinish();
            return;
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(VUDExplanationSubViewModel)))
        {
            CurrentIndex = Tabs.IndexOf(typeof(VUDIntroductionSubViewModel));
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(VUDConfirmationSubViewModel)))
        {
            CurrentIndex = Tabs.IndexOf(typeof(VUDExplanationSubViewModel));
        }
		else
		{
			// Reached when CurrentIndex matches none of the three tabs, for example -1.
			throw new InvalidOperationException();
		}

        SetCurrentViewModelType();
        await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
    }

    /// <summary>
    /// For example, a message sent by VUDExplanationSubViewModel sets CurrentIndex to 2 and the
    /// confirmation title. A message from the confirmation tab closes the flow without any
    /// confirmation dialog.
    /// </summary>
    public async Task OnNextStep(Type currentViewModelType)
    {
        // VUD onboarding flow is introduction->explanation->confirmation
        if (currentViewModelType == typeof(VUDIntroductionSubViewModel))
        {
            CurrentIndex = Tabs.IndexOf(typeof(VUDExplanationSubViewModel));
        }
        else if (currentViewModelType == typeof(VUDExplanationSubViewModel))
        {
            CurrentIndex = Tabs.IndexOf(typeof(VUDConfirmationSubViewModel));
        }
        else if (currentViewModelType == typeof(VUDConfirmationSubViewModel))
        {
            await OnFinish();
            return;
        }
		else
		{
			// Thrown when the sender is none of the three tab types.
			throw new InvalidOperationException();
		}

        SetCurrentViewModelType();
        await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. An index that matches no tab leaves every
    /// header property as it was.
    /// </summary>
    private Task UpdateHeaderTextAndBackgroundColorForCurrentIndex()
    {
        // The introduction tab hides the divider, uses the first-tab colors and clears the title.
        // The other two tabs share the default styles and differ only in their title text.
        if (CurrentIndex == Tabs.IndexOf(typeof(VUDIntroductionSubViewModel)))
        {
            HideDivider = true;
            PageBackgroundColor = _defaultFirstPageBackgroundColor;
            HeaderBackgroundColor = _defaultFirstHeaderBackgroundColor;
            HeaderTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
            ScreenTitleText = string.Empty;
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(VUDExplanationSubViewModel)))
        {
            HideDivider = false;
            PageBackgroundColor = ColorSets.Background;
            HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
            HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            ScreenTitleText = TextService.Format(Messages.Messages.onboarding_vud_terms_screentitle_title, TextType.Default);
        }
        else if (CurrentIndex == Tabs.IndexOf(typeof(VUDConfirmationSubViewModel)))
        {
            HideDivider = false;
            PageBackgroundColor = ColorSets.Background;
            HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
            HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            ScreenTitleText = TextService.Format(Messages.Messages.onboarding_vud_pdf_screentitle_title, TextType.Default);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Shows a two-button dialog. The positive button closes the flow through OnFinish, and the
    /// negative button leaves the flow where it is.
    /// </summary>
    public async Task OnFinishWithWarning()
    {
        await _dialogService.ShowDoubleButtonDialog(
            new DialogSettings
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_administration_close_body, TextType.Title),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_confirm, TextType.Title),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_cancel, TextType.Title),
            },
            OnFinishConfirmed,
            OnFinishCancelled);
    }

    /// <summary>
    /// Cancelling does nothing, so the current tab stays open. The checkbox flag is ignored here
    /// and in OnFinishConfirmed.
    /// </summary>
    private Task OnFinishCancelled(bool isChecked)
    {
        return Task.CompletedTask;
    }

    private Task OnFinishConfirmed(bool isChecked)
    {
        return OnFinish();
    }

    /// <summary>
    /// Unsubscribes before closing, so navigation messages sent during or after the close are not
    /// handled by this instance.
    /// </summary>
    public async Task OnFinish()
    {
        await UnsubscribeFromNavigationMessages();
        await UnsubscribeFromAppForegroundMessages();
        await NavigationService.Close(this);
    }

    private Task SubscribeToNavigationMessages()
    {
        // Subscribes only when no token is held, which makes repeated calls from Initialize,
        // ViewAppeared and OnAppWentToForeground harmless.
        _tokenNavigation ??= _mvxMessenger.Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabsNavigationMessageReceived);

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
        _appToForegroundSubscriptionToken ??= _mvxMessenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);

        _appToBackgroundSubscriptionToken ??= _mvxMessenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Each token is unsubscribed and cleared on its own, so a call with only one token set, or
    /// with none, still succeeds.
    /// </summary>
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
    /// Opens the offline preboarding screen in Contact mode after logging the contact tap.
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

    /// <summary>
    /// Close goes through the warning dialog instead of calling OnFinish directly.
    /// </summary>
    private Task ExecuteCloseCommandAsync()
    {
        SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);

        return OnFinishWithWarning();
    }

    /// <summary>
    /// A null or empty reply list gives an empty list of buttons. Otherwise each reply becomes one
    /// button that copies its ActionText and FlowId, so two replies give two buttons.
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

    private async Task ExecuteSupportCommand()
    {
        // The result arrives through the callbacks: success fills the title and raises
        // OnOpenQuickSupportCommandSuccess, and failure goes to the error-handling service.
        await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_VUD, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
    }

    private async Task GetSupportShortcutStepFailure(ServiceStatus status)
    {
        // Passes the failed status together with the name of the service method, so the handler
        // knows which call failed.
        await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_supportService.GetShortcutStepAsync));
    }

    private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
    {
        WillNavigateToSupportView?.Invoke(this, null);

        // Finds the reply whose FlowId matches the tapped button among the replies kept from the
        // last fetch.
        var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);
        SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_link_title, reply.ActionText }
            });

        // The reply is turned into a JSON string with the resolved IMvxJsonConverter and passed to
        // SupportViewModel as its navigation parameter.
        var serializer = DependencyUtils.Resolve<IMvxJsonConverter>();
        string navigationObject = serializer.SerializeObject(reply);

        await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
    }

    /// <summary>
    /// Logs the menu tap, then shows ActionMenuItems anchored at CoordinatesAndSizeTriggeringView,
    /// which defaults to a 30 by 30 rectangle at 100,100.
    /// </summary>
    private Task ShowActionMenu()
    {
        SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);

        _actionMenuService.ShowActionMenu(
            CoordinatesAndSizeTriggeringView,
            ActionMenuItems);

        return Task.CompletedTask;
    }


    private Task GetSupportShortcutStepSuccess(SupportAppReply result)
    {
        // A null result sets the title and the stored replies to null. The event is still raised,
        // with an empty button list.
        QuickSupportTitleText = result?.MessageText;
        _userReplies = result?.UserReplies;
        var replyButtons = CreateReplyButtons(_userReplies);

        OnOpenQuickSupportCommandSuccess?.Invoke(this, replyButtons);

        return Task.CompletedTask;
    }
}
