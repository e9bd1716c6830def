/*
 * Runs a three-step tab bar screen (SMS introduction, SMS provide, finish) and keeps its header,
 * page and divider colors in step with the selected tab. Initialize fixes the tab order, builds
 * the help/contact/close action menu and applies the first tab's colors; LoadTabsAsync then opens
 * all three sub view models, shows the initial tab and applies the colors again, this time
 * including the divider. The sub view models move the flow by sending
 * OnlineOnboardingTabNavigationMessage through the messenger. The subscription to those messages
 * follows view appear/disappear and the app's background/foreground messages. The help item
 * fetches a support shortcut step, hands reply buttons to the view through an event, and a button
 * tap serializes the matching reply and opens the support screen. Colors, titles and the phone
 * number are saved to and restored from the MvvmCross bundle.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

using MileFen.Core.Common.Models;
using MileFen.Core.Services.ActionMenus;

using MileFen.Core.Colors;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

using HeaderStyle = MileFen.Core.Resources.Styles.Headers.HeaderStyle;

using MileFen.Core.Services.Dialogs;

using MileFen.Core.Utils;

using MeltaVo.Core.Base.MvxMessages;

using MvvmCross.Commands;
using Newtonsoft.Json;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;

using AnalyticsComponentNameConstants = MeltaVo.Core.Code.Common.ScreenAnalytics;

using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Models.Molecules.ActionMenus;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Core.Utils;


namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar
{
    public class OTPTabBarViewModel : BaseTabBarViewModel
    {
        /// <summary>
        /// Static, so every instance reports the same analytics name, and assigning it changes the
        /// name for all of them; GetAnalyticsComponentName returns it.
        /// </summary>
        public static string AnalyticsComponentName = AnalyticsComponentNameConstants.TabbarOtpSign;

        /// <summary>
        /// Formatted on every read, but Initialize copies the three menu texts into ActionMenuItems
        /// once, so later text changes do not reach a menu that is already built.
        /// </summary>
        public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);

        public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);

        public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);

        /// <summary>
        /// Raised by GetSupportShortcutStepSuccess. The list is empty when the service returned no
        /// replies, and the event is still raised in that case.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
        /// <summary>
        /// Raised with null event args before the reply lookup and the navigation to
        /// SupportViewModel.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        public string ImageResourceClose => "basic_close";

        public string ImageResourceHelp => "basic_help";

        /// <summary>
        /// Like the other command properties, each read creates a new command instance; this one
        /// completes at once without touching any state.
        /// </summary>
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () => { await Task.CompletedTask; });

        /// <summary>
        /// The command only starts the support fetch as an MvxNotifyTask and stores it in
        /// LoadingQuickSupportTask, so it returns before the service call finishes; bindings follow
        /// the fetch through that property.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() =>
        {
            LoadingQuickSupportTask = MvxNotifyTask.Create(async () => await ExecuteSupportCommand());
        });

        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(ExecuteContactCommand);

        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        private string _screenTitleText;
        public string ScreenTitleText
        {
            get => _screenTitleText;
            set
            {
                SetProperty(ref _screenTitleText, value);
            }
        }

        /// <summary>
        /// Public field with no change notification, passed as the anchor rectangle to the action
        /// menu service; it keeps the fixed 100,100 position and 30x30 size unless a view assigns
        /// it.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        private MvxNotifyTask _loadingQuickSupportTask;
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }
        /// <summary>
        /// Static, so it is shared by all instances; it is written to and read back from the bundle
        /// with the instance state.
        /// </summary>
        public static string OnboardingPhoneNumber;

        private readonly IMvxMessenger _mvxMessenger;

        private readonly IDialogService _dialogService;

        private readonly IActionMenuService _actionMenuService;

        private readonly ISupportService _supportService;

        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private List<SupportUserReply> _userReplies;

        // To keep track if the ViewModel is visible to the user or not
        bool _viewModelIsActive = false;

        /// <summary>
        /// A non-null token means the view model is subscribed; the subscribe and unsubscribe
        /// helpers use this null test to avoid double subscriptions.
        /// </summary>
        MvxSubscriptionToken _tokenNavigation;

        MvxSubscriptionToken _appToForegroundSubscriptionToken;
        MvxSubscriptionToken _appToBackgroundSubscriptionToken;

        private string _quickSupportTitleText;
        public string QuickSupportTitleText
        {
            get => _quickSupportTitleText;
            set
            {
                // Raises the change notification on every set, even when the value is the same,
                // unlike the SetProperty-based properties.
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        private List<ActionMenuItem> _actionMenuItems;
        public List<ActionMenuItem> ActionMenuItems
        {
            get => _actionMenuItems;
            set
            {
                _actionMenuItems = value;
                // Raises the notification on every assignment, including reassigning the same
                // list; changing the list in place raises nothing.
                RaisePropertyChanged(nameof(ActionMenuItems));
            }
        }

        private bool _hideDivider = true;
        public bool HideDivider
        {
            get => _hideDivider;
            set
            {
                SetProperty(ref _hideDivider, value);
            }
        }


        /// <summary>
        /// Starts with the same three colors the introduction tab sets for its page background, so
        /// the page shows them before the first header update runs.
        /// </summary>
        private Color _pageBackgroundColor = new OpcoOverrideColor(
            SolneriaColors.BrandPrimary,
            RalrenorColors.UIGrey10,
            PrinoraColors.BrandPrimary1);

        public Color PageBackgroundColor
        {
            get => _pageBackgroundColor;
            set => SetProperty(ref _pageBackgroundColor, value);
        }

        private Color _headerBackgroundColor;
        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                SetProperty(ref _headerBackgroundColor, value);
            }
        }

        private Color _headerTextAndButtonTintColor;
        public Color HeaderTextAndButtonTintColor
        {
            get => _headerTextAndButtonTintColor;
            set
            {
                SetProperty(ref _headerTextAndButtonTintColor, value);
            }
        }

        /// <summary>
        /// Color.Empty until UpdateHeaderTextAndBackgroundColorForCurrentIndex picks a color for a
        /// known tab.
        /// </summary>
        private Color _headerEndBackgroundColor = Color.Empty;
        public Color HeaderEndBackgroundColor
        {
            get => _headerEndBackgroundColor;
            set => SetProperty(ref _headerEndBackgroundColor, value);
        }

        /// <summary>
        /// Stays Transparent until an update runs with setDividerColor true; Initialize passes
        /// false, so the first real divider color comes from LoadTabsAsync or a step change.
        /// </summary>
        private Color _dividerColor = Color.Transparent;
        public Color DividerColor
        {
            get => _dividerColor;
            set => SetProperty(ref _dividerColor, value);
        }

        public OTPTabBarViewModel(
            IDialogService dialogService,
            IActionMenuService actionMenuService,
            ISupportService supportService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            // The messenger comes from the base class rather than from the constructor parameters.
            _mvxMessenger = Messenger;
            _dialogService = dialogService;
            _actionMenuService = actionMenuService;
            _supportService = supportService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            // Subscribes before Tabs is set. ViewAppeared subscribes again, and the null-token
            // check keeps this to a single subscription.
            await SubscribeToNavigationMessages();

            // The list order sets the indexes (introduction 0, provide 1, finish 2), and every
            // IndexOf lookup in this class depends on these three types being present.
            Tabs = new List<Type>()
            {
                typeof(SmsIntroductionSubViewModel),
                typeof(SmsProvideSubViewModel),
                typeof(OTPFinishSubViewModel)
            }.ToImmutableList();

            // When InitialTabType is null or not one of the three tabs, CurrentIndex keeps
            // whatever value the base class gave it.
            if (InitialTabType != null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }

            ActionMenuItems = new List<ActionMenuItem>
            {
                new ActionMenuItem() { Text = ActionMenuHelpText, ClickCommand = OpenQuickSupportCommand },
                new ActionMenuItem() { Text = ActionMenuContactText, ClickCommand = ContactCommand },
                new ActionMenuItem() { Text = ActionMenuCloseText, ClickCommand = CloseCommand }
            };

            await base.Initialize();

            // Passing false sets every color except DividerColor, which stays Transparent until
            // LoadTabsAsync reapplies the colors with the divider.
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex, false);

        }

        protected override async Task LoadTabsAsync()
        {
            // All three navigations start at once and are awaited together, so the order in which
            // they finish is not fixed.
            var tasks = new List<Task>()
            {
                NavigationService.Navigate<SmsIntroductionSubViewModel>(),
                NavigationService.Navigate<SmsProvideSubViewModel>(),
                NavigationService.Navigate<OTPFinishSubViewModel>()
            };

            await Task.WhenAll(tasks);

            TabsLoaded = true;

            await ShowInitialTab();
            // The 250 ms wait puts the divider color update after the initial tab has been shown,
            // not at the same moment.
            await Task.Delay(250);
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex, true);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Each key is the property's nameof, the same key ReloadFromBundle reads, so renaming
            // a property renames its key on both sides.
            SaveStateToBundle(bundle, nameof(HideDivider), HideDivider);
            SaveStateToBundle(bundle, nameof(DividerColor), DividerColor);
            SaveStateToBundle(bundle, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            SaveStateToBundle(bundle, nameof(HeaderEndBackgroundColor), HeaderEndBackgroundColor);
            SaveStateToBundle(bundle, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            SaveStateToBundle(bundle, nameof(PageBackgroundColor), PageBackgroundColor);
            SaveStateToBundle(bundle, nameof(QuickSupportTitleText), QuickSupportTitleText);
            SaveStateToBundle(bundle, nameof(ScreenTitleText), ScreenTitleText);
            SaveStateToBundle(bundle, nameof(OnboardingPhoneNumber), OnboardingPhoneNumber);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Each restore passes the current value as the third argument. The restore order
            // differs from the save order, which does not matter because each value is looked up
            // by its key.
            HideDivider = this.ReloadFromBundle(state, nameof(HideDivider), HideDivider);
            HeaderBackgroundColor = this.ReloadFromBundle(state, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            DividerColor = this.ReloadFromBundle(state, nameof(DividerColor), DividerColor);
            HeaderTextAndButtonTintColor = this.ReloadFromBundle(state, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            HeaderEndBackgroundColor = this.ReloadFromBundle(state, nameof(HeaderEndBackgroundColor), HeaderEndBackgroundColor);
            PageBackgroundColor = this.ReloadFromBundle(state, nameof(PageBackgroundColor), PageBackgroundColor);
            QuickSupportTitleText = this.ReloadFromBundle(state, nameof(QuickSupportTitleText), QuickSupportTitleText);
            ScreenTitleText = this.ReloadFromBundle(state, nameof(ScreenTitleText), ScreenTitleText);
            OnboardingPhoneNumber = this.ReloadFromBundle(state, nameof(OnboardingPhoneNumber), OnboardingPhoneNumber);
        }

        private Task SubscribeToNavigationMessages()
        {
            if (_tokenNavigation == null)
            {
                _tokenNavigation = _mvxMessenger.Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabsNavigationMessageReceived);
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

        /// <summary>
        /// Dispatches on the message type; values outside the four handled cases are ignored. For
        /// NextStep the sender's runtime type chooses the next tab, so the sender must be the
        /// introduction or provide sub view model.
        /// </summary>
        private async void OnTabsNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
        {
            switch (message.NavigationType)
            {
                case OnlineOnboardingTabNavigationType.PreviousStep:
                    await OnPreviousStep(message.PreviousStepToNavigateTo);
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
        /// Example: a sender of type SmsIntroductionSubViewModel sets CurrentIndex to 1 and
        /// SmsProvideSubViewModel sets it to 2. Any other type, including OTPFinishSubViewModel,
        /// throws InvalidOperationException before any colors change.
        /// </summary>
        public async Task OnNextStep(Type currentViewModelType)
        {
            if (currentViewModelType == typeof(SmsIntroductionSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(SmsProvideSubViewModel));
            }
            else if (currentViewModelType == typeof(SmsProvideSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(OTPFinishSubViewModel));
            }
            else
            {
                throw new InvalidOperationException();
            }
            
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex, true);
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            // The active flag is set before subscribing, so OnAppWentToForeground reads the
            // current visibility.
            _viewModelIsActive = true;

            await SubscribeToNavigationMessages();
            await SubscribeToAppForegroundMessages();
        }

        public override async void ViewDisappeared()
        {
            base.ViewDisappeared();
            // Clearing the flag means a later foreground message will unsubscribe instead of
            // resubscribing.
            _viewModelIsActive = false;

            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
        }

        /// <summary>
        /// When prev is one of the tabs, CurrentIndex jumps to it and the method returns at once,
        /// without updating the header colors. Example: prev = typeof(SmsIntroductionSubViewModel)
        /// gives index 0 and leaves the current colors as they are.
        /// </summary>
        public async Task OnPreviousStep(Type prev = null)
        {
            // Navigate back to prev

            if (prev != null)
            {
                var newCurrentIndex = Tabs.IndexOf(prev);
                if (newCurrentIndex != -1)
                {
                    CurrentIndex = newCurrentIndex;

                    return;
                }
            }

            // Going back from the first tab closes the flow directly through OnFinish, with no
            // confirmation dialog.
            if (CurrentIndex == Tabs.IndexOf(typeof(SmsIntroductionSubViewModel)))
            {
                await OnFinish();
            }
            else
            {
                int index;

                // Steps back one tab (1 to 0, 2 to 1) and throws InvalidOperationException for any
                // other CurrentIndex.
                if (CurrentIndex == Tabs.IndexOf(typeof(SmsProvideSubViewModel)))
                {
                    index = Tabs.IndexOf(typeof(SmsIntroductionSubViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(OTPFinishSubViewModel)))
                {
                    index = Tabs.IndexOf(typeof(SmsProvideSubViewModel));
                }
                else
                {
                    throw new InvalidOperationException();
                }

                CurrentIndex = index;
                await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex, true);
            }
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. An index that matches no tab leaves
        /// every color unchanged, except that DividerColor becomes Transparent when setDividerColor
        /// is true. HideDivider is set to true in all three branches.
        /// </summary>
        private Task UpdateHeaderTextAndBackgroundColorForCurrentIndex(int index, bool setDividerColor = true)
        {
            var dividerColor = Color.Transparent;
            if (index == Tabs.IndexOf(typeof(SmsIntroductionSubViewModel)))
            {
                HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);
                HideDivider = true;
                dividerColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIGrey30, Color.Empty);
                PageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIGrey10, PrinoraColors.BrandPrimary1);
                HeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIGrey10, PrinoraColors.BrandPrimary1);
                HeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIGrey60, HeaderStyle.BaseHeaderStyle.BackgroundColor);
            }
            else if (index == Tabs.IndexOf(typeof(SmsProvideSubViewModel)))
            {
                HideDivider = true;
                HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);
                PageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey10, HeaderStyle.BaseHeaderStyle.BackgroundColor);
                HeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey10, ColorSets.Background);
                HeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, HeaderStyle.BaseHeaderStyle.BackgroundColor);
                dividerColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, Color.Empty);
            }
            else if (index == Tabs.IndexOf(typeof(OTPFinishSubViewModel)))
            {
                HideDivider = true;
                HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);
                PageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey10, ColorSets.Background);
                HeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey10, ColorSets.Background);
                HeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, HeaderStyle.BaseHeaderStyle.BackgroundColor);
                dividerColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, Color.Empty);
            }

            if (setDividerColor)
            {
                DividerColor = dividerColor;
            }

            return Task.CompletedTask;
        }

        public async Task OnFinish()
        {
            // Both subscriptions are dropped before closing, so the closing view model handles no
            // further step or lifecycle messages.
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
            await NavigationService.Close(this);
        }

        public async Task OnFinishWithWarning()
        {
            // The confirm button runs OnFinish and the cancel button does nothing; both callbacks
            // ignore the isChecked argument.
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings()
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_administration_close_body, TextType.Title),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_confirm, TextType.Title),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_cancel, TextType.Title)
            },
            (isChecked) => OnFinish(),
            (isChecked) => Task.CompletedTask
            );
        }

        private Task SubscribeToAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken == null)
            {
                // With a null messenger the token stays null, and the next call tries to subscribe
                // again.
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
                // Calls the messenger without a null check; a token is non-null only after a
                // successful subscription through that messenger.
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

        private void OnAppWentToForeground(EnterForegroundMessage message)
        {
            // On return to the foreground, navigation messages are resubscribed only while the
            // view is visible. Together with OnAppWentToBackground, this means step messages sent
            // while the app is in the background are not handled.
            if (_viewModelIsActive)
            {
                SubscribeToNavigationMessages();
            }
            else
            {
                UnsubscribeFromNavigationMessages();
            }
        }

        private void OnAppWentToBackground(EnterBackgroundMessage message)
        {
            UnsubscribeFromNavigationMessages();
        }

        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);
            // The menu is shown at CoordinatesAndSizeTriggeringView with the items built in
            // Initialize.
            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, ActionMenuItems);
            return Task.CompletedTask;
        }

        private async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);
            // Opens the offline preboarding screen with the Contact process type and leaves this
            // view model open.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
        }

        private Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            // Close goes through the confirmation dialog; the analytics event is sent before the
            // dialog appears.
            return OnFinishWithWarning();
        }

        private async Task ExecuteSupportCommand()
        {
            // The service reports back through the two callbacks, success with a SupportAppReply
            // and failure with a ServiceStatus.
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_Idin, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            // A null result gives a null title and an empty button list. The replies are kept in
            // _userReplies so that HandleSupportUserReplyButtonClickCommand can find them by
            // FlowId later.
            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;
            var replyButtons = CreateReplyButtons(_userReplies);
            OnOpenQuickSupportCommandSuccess?.Invoke(this, replyButtons);
            return Task.CompletedTask;
        }

        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var buttons = new List<SupportUserReplyButton>();

            // A null or empty reply list returns an empty list. Each button gets its own command
            // instance, because the command property creates a new one on every read.
            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {
                    buttons.Add(new SupportUserReplyButton()
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return buttons;
        }

        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            // The string passed along names the failed call for the error handling service.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, "GetShortcutStepAsync");
        }

        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);

            // Finds the stored reply by FlowId; when several replies share an id, the first one
            // wins.
            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_link_title, reply.ActionText },
            });

            // The whole reply is serialized to a JSON string, which is passed to SupportViewModel
            // as its navigation parameter.
            var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        protected override Task ExecuteBackCommand()
        {
            SendAnalyticsBackEvent();
            // Back calls OnPreviousStep with no target, so it steps one tab back, or closes the
            // flow from the first tab.
            return OnPreviousStep();
        }
    }
}
