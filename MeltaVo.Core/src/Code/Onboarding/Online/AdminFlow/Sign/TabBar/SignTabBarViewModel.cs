/*
 * Runs a five-step signing flow as a tab bar. It fixes the order of the step view models, moves
 * between them when those steps post navigation messages on the messenger, and restyles the
 * header, divider and page colors for whichever step is current. Navigation messages are handled
 * only while a subscription token is held; the token is taken on initialize, on appearing and on
 * returning to the foreground while active, and dropped on disappearing, going to the background
 * and finishing. A help action menu offers quick support, contact and close. Closing from the menu
 * asks for confirmation in a two-button dialog before the view model closes itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using static MileFen.Core.Resources.Styles.Headers.HeaderStyle;
using static MileFen.Core.Resources.Styles.NavigationBars.NavigationBarStyles;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.TabBar
{
    public class SignTabBarViewModel : BaseTabBarViewModel
    {
        #region Properties

        public static string AnalyticsComponentName => ScreenAnalytics.TabbarSign;

        /// <summary>
        /// Public field passed to the action menu service as the anchor of the view that opened the
        /// menu; a view can overwrite it before the menu is shown, otherwise the menu anchors at
        /// (100, 100) with a 30 by 30 size.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        /// <summary>
        /// Each default below is built once, when the type is first used, from three color choices
        /// handed to OpcoOverrideColor; which of the three is used is decided inside that type.
        /// </summary>
        private static readonly Color _defaultPageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary
            , ColorSets.Background
            , PrinoraColors.BrandPrimary1);

        private static readonly Color _defaultFirstHeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary
            , ColorSets.Background
            , PrinoraColors.BrandPrimary1);

        private static readonly Color _defaultFirstHeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary
            , NavigationBarStyle.TextAndButtonTintColor
            , PrinoraColors.BrandPrimary2);

        private static readonly Color _defaultOtherHeaderBackgroundColor = new OpcoOverrideColor(BaseHeaderStyle.BackgroundColor
            , ColorSets.Background
            , BaseHeaderStyle.BackgroundColor);

        /// <summary>
        /// Unlike the other defaults, the tint for steps after the first takes the navigation bar
        /// tint directly, with no per-choice override.
        /// </summary>
        private static readonly Color _defaultOtherHeaderTextAndButtonTintColor = NavigationBarStyle.TextAndButtonTintColor;

        private static readonly Color _defaultFirstHeaderEndBackroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary
            , RalrenorColors.UIWhite
            , BaseHeaderStyle.BackgroundColor);

        private static readonly Color _defaultHeaderEndBackroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary
           , RalrenorColors.UIWhite
           , BaseHeaderStyle.BackgroundColor);

        private static readonly Color _defaultFirstDividerColor = new OpcoOverrideColor(SolneriaColors.UIWhite
            , RalrenorColors.UIGrey30
            , Color.Empty);

        private static readonly Color _defaultDividerColor = new OpcoOverrideColor(NavigationBarStyle.TextAndButtonTintColor
            , RalrenorColors.UIGrey30
            , Color.Empty);

        private readonly IDialogService _dialogService;
        private readonly IActionMenuService _actionMenuService;
        private readonly ISupportService _supportService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// A null token means "not subscribed"; the subscribe helpers test for null so repeated
        /// calls from Initialize, ViewAppeared and the foreground handler never add a second
        /// subscription.
        /// </summary>
        private MvxSubscriptionToken _tokenNavigation;
        private MvxSubscriptionToken _appToForegroundSubscriptionToken;
        private MvxSubscriptionToken _appToBackgroundSubscriptionToken;

        /// <summary>
        /// Starts hidden and transparent so the divider stays invisible until a header update runs
        /// with setDividerColor set to true.
        /// </summary>
        private bool _hideDivider = true;

        private Color _dividerColor = Color.Transparent;

        private Color _headerEndBackgroundColor = Color.Empty;

        /// <summary>
        /// The header and page colors start at the first step's styling, so the screen already
        /// matches the introduction step before any update runs.
        /// </summary>
        private Color _pageBackgroundColor = _defaultPageBackgroundColor;

        private Color _headerBackgroundColor = _defaultFirstHeaderBackgroundColor;

        private Color _headerTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;

        /// <summary>
        /// Set by ViewAppeared and cleared by ViewDisappeared; read when the app returns to the
        /// foreground to decide whether to subscribe to navigation again.
        /// </summary>
        private bool _viewModelIsActive;
        /// <summary>
        /// Replies from the last successful shortcut fetch; a tapped reply button is matched back
        /// to one of these by FlowId.
        /// </summary>
        private List<SupportUserReply> _userReplies;
        private string _screenTitleText;
        private string _quickSupportTitleText;

        private List<ActionMenuItem> _actionMenuItems;

        private MvxNotifyTask _loadingQuickSupportTask;

        /// <summary>
        /// Raised after a successful shortcut fetch with one button per reply; the list is empty
        /// when the result or its replies are null or empty.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;

        /// <summary>
        /// Raised with null event args before the support screen is opened from a reply button.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);

        public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);

        public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);

        public string ImageResourceClose => "basic_close";

        public string ImageResourceHelp => "basic_help";

        /// <summary>
        /// Every command property here is expression-bodied, so each read builds a new command.
        /// This one wraps the support fetch in an MvxNotifyTask kept in LoadingQuickSupportTask,
        /// which lets a view bind to its running or faulted state.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand =>
            MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));

        /// <summary>
        /// Completes without doing anything else.
        /// </summary>
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(
            async () =>
            {
                await ExecuteCloseQuickSupportCommand();
            });

        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(async () =>
        {
            await ExecuteContactCommand();
        });

        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);

        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand =>
            new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

        public string ScreenTitleText
        {
            get => _screenTitleText;
            set => SetProperty(ref _screenTitleText, value);
        }

        public bool HideDivider
        {
            get => _hideDivider;
            set => SetProperty(ref _hideDivider, value);
        }

        public Color DividerColor
        {
            get => _dividerColor;
            set => SetProperty(ref _dividerColor, value);
        }

        public Color HeaderEndBackgroundColor
        {
            get => _headerEndBackgroundColor;
            set => SetProperty(ref _headerEndBackgroundColor, value);
        }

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
        /// Unlike the SetProperty-backed properties, this setter raises a change notification on
        /// every assignment, even when the value is unchanged; ActionMenuItems below behaves the
        /// same way.
        /// </summary>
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

                RaisePropertyChanged(() => ActionMenuItems);
            }
        }

        /// <summary>
        /// Only OpenQuickSupportCommand assigns this, through the private setter.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }
        /// <summary>
        /// BankName and BankImage are assigned by no code in this class except the bundle reload;
        /// they are saved to and restored from the bundle alongside the header state.
        /// </summary>
        private string _bankName;
        public string BankName
        {
            get => _bankName;
            set => SetProperty(ref _bankName, value);
        }
        private string _bankImage;
        public string BankImage
        {
            get => _bankImage;
            set => SetProperty(ref _bankImage, value);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the four services; navigation, messaging and text come from the base class.
        /// </summary>
        public SignTabBarViewModel(IDialogService dialogService
            , IActionMenuService actionMenuService
            , ISupportService supportService
            , IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _dialogService = dialogService;
            _actionMenuService = actionMenuService;
            _supportService = supportService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        #endregion

        #region Init and Lifecycle

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Subscribes to step navigation first, then fixes the tab order, applies an initial tab,
        /// builds the action menu and runs the base initialization. The header is styled for the
        /// current index with setDividerColor false, so the divider stays transparent until tabs
        /// have loaded.
        /// </summary>
        public override async Task Initialize()
        {
            await SubscribeToNavigationMessages();

            // Every index lookup in the step and styling methods goes through this list, so the
            // order here is the order the user moves through and back.
            Tabs = ImmutableList.Create(
                typeof(SignIntroductionViewModel)
                , typeof(SignIdinExplanationViewModel)
                , typeof(SignBankSelectionViewModel)
                , typeof(SignBankLoginPossibilityViewModel)
                , typeof(SignFinishSubViewModel));

            // An InitialTabType that is not one of the five types is ignored and the base's
            // CurrentIndex stays; for example SignBankSelectionViewModel gives CurrentIndex 2.
            if (InitialTabType != null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }

            ActionMenuItems = new List<ActionMenuItem>
            {
                new ActionMenuItem { Text = ActionMenuHelpText, ClickCommand = OpenQuickSupportCommand },
                new ActionMenuItem { Text = ActionMenuContactText, ClickCommand = ContactCommand },
                new ActionMenuItem { Text = ActionMenuCloseText, ClickCommand = CloseCommand }
            };

            await base.Initialize();

            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex, false);
        }

        protected override async Task LoadTabsAsync()
        {
            // Starts navigation to all five step view models at once and waits for all of them
            // before marking tabs as loaded.
            List<Task> tasks = new()
            {
                NavigationService.Navigate<SignIntroductionViewModel>(),
                NavigationService.Navigate<SignIdinExplanationViewModel>(),
                NavigationService.Navigate<SignBankSelectionViewModel>(),
                NavigationService.Navigate<SignBankLoginPossibilityViewModel>(),
                NavigationService.Navigate<SignFinishSubViewModel>()
            };

            await Task.WhenAll(tasks);

            TabsLoaded = true;

            // After the initial tab is shown, there is a 250 ms pause; only then is the header
            // styled again, this time also setting the divider color.
            await ShowInitialTab();

            await Task.Delay(250);

            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex);
        }

        /// <summary>
        /// Writes the header styling, both title texts and the bank details, plus the BankName and
        /// BankImageUrl read through OnlineOnboardingOverviewViewModel; each key is a nameof, which
        /// ReloadFromBundle must use in the same way.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(HideDivider), HideDivider);
            SaveStateToBundle(bundle, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            SaveStateToBundle(bundle, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            SaveStateToBundle(bundle, nameof(HeaderEndBackgroundColor), HeaderEndBackgroundColor);
            SaveStateToBundle(bundle, nameof(DividerColor), DividerColor);
            SaveStateToBundle(bundle, nameof(PageBackgroundColor), PageBackgroundColor);
            SaveStateToBundle(bundle, nameof(QuickSupportTitleText), QuickSupportTitleText);
            SaveStateToBundle(bundle, nameof(ScreenTitleText), ScreenTitleText);
            SaveStateToBundle(bundle, nameof(BankName), BankName);
            SaveStateToBundle(bundle, nameof(BankImage), BankImage);
            SaveStateToBundle(bundle, nameof(OnlineOnboardingOverviewViewModel.BankName), OnlineOnboardingOverviewViewModel.BankName);
            SaveStateToBundle(bundle, nameof(OnlineOnboardingOverviewViewModel.BankImageUrl), OnlineOnboardingOverviewViewModel.BankImageUrl);
        }

        /// <summary>
        /// Restores the same twelve values under the same nameof keys used when saving, passing
        /// each current value as the third argument.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            HideDivider = ReloadFromBundle(state, nameof(HideDivider), HideDivider);
            HeaderBackgroundColor = ReloadFromBundle(state, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            HeaderTextAndButtonTintColor = ReloadFromBundle(state, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            HeaderEndBackgroundColor = ReloadFromBundle(state, nameof(HeaderEndBackgroundColor), HeaderEndBackgroundColor);
            DividerColor = ReloadFromBundle(state, nameof(DividerColor), DividerColor);
            PageBackgroundColor = ReloadFromBundle(state, nameof(PageBackgroundColor), PageBackgroundColor);
            QuickSupportTitleText = ReloadFromBundle(state, nameof(QuickSupportTitleText), QuickSupportTitleText);
            ScreenTitleText = ReloadFromBundle(state, nameof(ScreenTitleText), ScreenTitleText);
            BankName = ReloadFromBundle(state, nameof(BankName), BankName);
            BankImage = ReloadFromBundle(state, nameof(BankImage), BankImage);
            OnlineOnboardingOverviewViewModel.BankName = ReloadFromBundle(state, nameof(OnlineOnboardingOverviewViewModel.BankName), OnlineOnboardingOverviewViewModel.BankName);
            OnlineOnboardingOverviewViewModel.BankImageUrl = ReloadFromBundle(state, nameof(OnlineOnboardingOverviewViewModel.BankImageUrl), OnlineOnboardingOverviewViewModel.BankImageUrl);
        }

        /// <summary>
        /// Marks the view model active before subscribing, so a foreground message arriving
        /// afterwards keeps the navigation subscription.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            _viewModelIsActive = true;

            await SubscribeToNavigationMessages();
            await SubscribeToAppForegroundMessages();
        }

        /// <summary>
        /// Drops the navigation subscription and the foreground and background subscriptions, so
        /// step messages are not handled while the screen is hidden.
        /// </summary>
        public override async void ViewDisappeared()
        {
            base.ViewDisappeared();

            _viewModelIsActive = false;

            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
        }

        protected override Task ExecuteBackCommand() => OnBackButtonClicked();

        /// <summary>
        /// The subscribe and unsubscribe calls are not awaited; both helpers return an already
        /// completed task.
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
        /// Only navigation is dropped here; the foreground subscription stays, so
        /// OnAppWentToForeground can subscribe again when the app returns.
        /// </summary>
        private void OnAppWentToBackground(EnterBackgroundMessage message)
        {
            UnsubscribeFromNavigationMessages();
        }

        /// <summary>
        /// Routes a step's navigation message to the matching handler; other navigation types are
        /// ignored. NextStep uses the sender's type, so a message with a null sender passes null
        /// and OnNextStep returns without moving.
        /// </summary>
        private async void OnTabsNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
        {
            switch (message.NavigationType)
            {
                case OnlineOnboardingTabNavigationType.PreviousStep:

                    await OnPreviousStep(message.PreviousStepToNavigateTo);

                    break;
                case OnlineOnboardingTabNavigationType.NextStep:

                    await OnNextStep(message.Sender?.GetType());

                    break;
                case OnlineOnboardingTabNavigationType.Finish:

                    await OnFinish();

                    break;
                case OnlineOnboardingTabNavigationType.FinishWithWarning:

                    await OnFinishWithWarning();

                    break;
            }
        }

        #endregion

        #region Commands Handling

        /// <summary>
        /// Sends the back analytics event, then steps back one step with no explicit target.
        /// </summary>
        private async Task OnBackButtonClicked()
        {
            SendAnalyticsBackEvent();

            await OnPreviousStep();
        }

        /// <summary>
        /// With a target type, jumps to its index when it is in Tabs; if it is not, CurrentIndex is
        /// kept but the header is still restyled. Without a target, steps back one place along the
        /// fixed chain, e.g. from SignBankLoginPossibilityViewModel at index 3 to index 2.
        /// </summary>
        public async Task OnPreviousStep(Type previousStepToNavigateTo = null)
        {
            if (previousStepToNavigateTo != null)
            {
                var newCurrentIndex = -1;

                newCurrentIndex = Tabs.IndexOf(previousStepToNavigateTo);

                if (newCurrentIndex != -1)
                {
                    CurrentIndex = newCurrentIndex;
                }
            }
            else
            {
                // Going back from the first step closes the flow directly, with no confirmation
                // dialog.
                if (CurrentIndex == Tabs.IndexOf(typeof(SignIntroductionViewModel)))
                {
                    await OnFinish();

                    return;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(SignIdinExplanationViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(SignIntroductionViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(SignBankSelectionViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(SignIdinExplanationViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(SignBankLoginPossibilityViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(SignBankSelectionViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(SignFinishSubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(SignBankLoginPossibilityViewModel));
                }
                else
                {
                    // An index matching no step returns without restyling the header.
                    return;
                }
            }

            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(CurrentIndex);
        }

        /// <summary>
        /// Moves to the step after the sender's step, not after CurrentIndex; for example a message
        /// from SignBankSelectionViewModel sets the index to 3. The last step finishes the flow,
        /// and an unknown or null type is ignored.
        /// </summary>
        public async Task OnNextStep(Type currentViewModelType)
        {
            int index;

            if (currentViewModelType == typeof(SignIntroductionViewModel))
            {
                index = Tabs.IndexOf(typeof(SignIdinExplanationViewModel));
            }
            else if (currentViewModelType == typeof(SignIdinExplanationViewModel))
            {
                index = Tabs.IndexOf(typeof(SignBankSelectionViewModel));
            }
            else if (currentViewModelType == typeof(SignBankSelectionViewModel))
            {
                index = Tabs.IndexOf(typeof(SignBankLoginPossibilityViewModel));
            }
            else if (currentViewModelType == typeof(SignBankLoginPossibilityViewModel))
            {
                index = Tabs.IndexOf(typeof(SignFinishSubViewModel));
            }
            else if (currentViewModelType == typeof(SignFinishSubViewModel))
            {
                await OnFinish();

                return;
            }
            else
            {
                return;
            }

            CurrentIndex = index;

            await UpdateHeaderTextAndBackgroundColorForCurrentIndex(index);
        }

        /// <summary>
        /// Subscriptions are dropped before closing, so no step message can move the tabs while the
        /// close is under way.
        /// </summary>
        public async Task OnFinish()
        {
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();

            await NavigationService.Close(this);
        }

        /// <summary>
        /// Declining the dialog leaves the flow open; the dialog's checkbox value is not used by
        /// either handler.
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
        /// Shows the close confirmation; only the positive button leads to OnFinish and so to
        /// closing. All four texts are formatted with TextType.Title.
        /// </summary>
        public async Task OnFinishWithWarning()
        {
            await _dialogService.ShowDoubleButtonDialog(
                dialogSettings: new DialogSettings
                {
                    TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                    BodyText = TextService.Format(Messages.Messages.onboarding_online_administration_close_body, TextType.Title),
                    PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_confirm, TextType.Title),
                    NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_cancel, TextType.Title)
                }
                , buttonPositiveClickedAction: OnFinishConfirmed
                , buttonNegativeClickedAction: OnFinishCancelled);
        }

        /// <summary>
        /// Clears the title and picks the styling for the step at the index. The first step gets
        /// the brand colors with a hidden divider, and the other four share the same set. For an
        /// index matching no step, only the title is cleared and, when setDividerColor is true, the
        /// divider becomes transparent. All work is synchronous and a completed task is returned.
        /// </summary>
        private Task UpdateHeaderTextAndBackgroundColorForCurrentIndex(int index, bool setDividerColor = true)
        {
            ScreenTitleText = string.Empty;

            var updatedDividerColor = Color.Transparent;

            if (index == Tabs.IndexOf(typeof(SignIntroductionViewModel)))
            {
                HideDivider = true;
                PageBackgroundColor = _defaultPageBackgroundColor;
                HeaderBackgroundColor = _defaultFirstHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
                updatedDividerColor = _defaultFirstDividerColor;
                HeaderEndBackgroundColor = _defaultFirstHeaderEndBackroundColor;
            }
            else if (index == Tabs.IndexOf(typeof(SignIdinExplanationViewModel)))
            {
                // The OpcoOverrideBool is converted to bool on assignment, so which of its three
                // values applies is decided by that type.
                HideDivider = new OpcoOverrideBool(true, true, false);
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = string.Empty;
                updatedDividerColor = _defaultDividerColor;
                HeaderEndBackgroundColor = _defaultHeaderEndBackroundColor;
            }
            else if (index == Tabs.IndexOf(typeof(SignBankSelectionViewModel)))
            {
                HideDivider = new OpcoOverrideBool(true, true, false);
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                updatedDividerColor = _defaultDividerColor;
                HeaderEndBackgroundColor = _defaultHeaderEndBackroundColor;
            }
            else if (index == Tabs.IndexOf(typeof(SignBankLoginPossibilityViewModel)))
            {
                HideDivider = new OpcoOverrideBool(true, true, false);
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                updatedDividerColor = _defaultDividerColor;
                HeaderEndBackgroundColor = _defaultHeaderEndBackroundColor;
            }
            else if (index == Tabs.IndexOf(typeof(SignFinishSubViewModel)))
            {
                HideDivider = new OpcoOverrideBool(true, true, false);
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                updatedDividerColor = _defaultDividerColor;
                HeaderEndBackgroundColor = _defaultHeaderEndBackroundColor;
            }

            // Initialize passes false so the divider color is left as it is until LoadTabsAsync
            // styles the header again.
            if (setDividerColor)
            {
                DividerColor = updatedDividerColor;
            }

            return Task.CompletedTask;
        }

        #endregion

        #region Message Handling

        /// <summary>
        /// If Messenger is null the token stays null, so the next call tries to subscribe again.
        /// </summary>
        private Task SubscribeToNavigationMessages()
        {
            if (_tokenNavigation == null)
            {
                _tokenNavigation = Messenger?.Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabsNavigationMessageReceived);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clearing the token is what lets a later SubscribeToNavigationMessages subscribe again.
        /// </summary>
        private Task UnsubscribeFromNavigationMessages()
        {
            if (_tokenNavigation != null)
            {
                Messenger?.Unsubscribe<OnlineOnboardingTabNavigationMessage>(_tokenNavigation);

                _tokenNavigation = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Foreground and background subscriptions are checked and taken one at a time, so a
        /// missing one is added even if the other already exists.
        /// </summary>
        private Task SubscribeToAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken == null)
            {
                _appToForegroundSubscriptionToken =
                    Messenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
            }

            if (_appToBackgroundSubscriptionToken == null)
            {
                _appToBackgroundSubscriptionToken =
                    Messenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);
            }

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken != null)
            {
                Messenger?.Unsubscribe<EnterForegroundMessage>(_appToForegroundSubscriptionToken);

                _appToForegroundSubscriptionToken = null;
            }

            if (_appToBackgroundSubscriptionToken != null)
            {
                Messenger?.Unsubscribe<EnterBackgroundMessage>(_appToBackgroundSubscriptionToken);

                _appToBackgroundSubscriptionToken = null;
            }

            return Task.CompletedTask;
        }

        #endregion

        #region Quick support functionality

        /// <summary>
        /// Sends the contact analytics event, then opens the preboarding offline screen with the
        /// Contact process type.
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
        /// Closing from the action menu records the cancel event and always goes through the
        /// confirmation dialog rather than closing at once.
        /// </summary>
        private Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);

            return OnFinishWithWarning();
        }

        /// <summary>
        /// Null or empty replies give an empty list; otherwise each reply becomes one button, e.g.
        /// two replies give two buttons. Every button shares SupportUserReplyButtonCommand, which
        /// receives the tapped button and matches it back to its reply by FlowId.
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
        /// Asks the support service for the Onboarding_Idin shortcut step; the result arrives
        /// through the success or failure callback, not as a return value.
        /// </summary>
        private async Task ExecuteSupportCommand()
        {
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_Idin,
                GetSupportShortcutStepSuccess,
                GetSupportShortcutStepFailure);
        }

        /// <summary>
        /// Hands the failed status to the shared error handling, naming the support call so the
        /// handler can tell which request failed.
        /// </summary>
        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_supportService.GetShortcutStepAsync));
        }

        /// <summary>
        /// Raises WillNavigateToSupportView, takes the first stored reply whose FlowId matches the
        /// button (with duplicate FlowIds the earliest wins), records its text in analytics, then
        /// serializes the whole reply to JSON and passes that string to the support screen.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);

            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_link_title,  reply.ActionText }
            });

            var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Sends the help menu analytics event, then shows the current ActionMenuItems anchored at
        /// CoordinatesAndSizeTriggeringView; the show call is not awaited.
        /// </summary>
        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);

            _actionMenuService.ShowActionMenu(
                coordinatesAndSizeTriggeringView: CoordinatesAndSizeTriggeringView,
                actionMenuItems: ActionMenuItems);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the quick support title from the reply's message text, stores the replies for later
        /// lookup by FlowId, and hands the built buttons to the view through
        /// OnOpenQuickSupportCommandSuccess. A null result gives a null title and an empty button
        /// list.
        /// </summary>
        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            QuickSupportTitleText = result?.MessageText;

            _userReplies = result?.UserReplies;

            var list = CreateReplyButtons(_userReplies);

            OnOpenQuickSupportCommandSuccess?.Invoke(this, list);

            return Task.CompletedTask;
        }

        #endregion
    }
}
