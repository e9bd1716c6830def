/*
 * Runs a seven-step wizard as a tab bar: each step is a sub view model whose position in `Tabs` is
 * its index, and steps move the flow by publishing `OnlineOnboardingTabNavigationMessage` through
 * the messenger rather than calling this class. Forward moves push the current index onto
 * `_previousViewIndexes`, and back moves pop or truncate that history, so the back button retraces
 * the path actually taken. After every move the header colours, divider and title are reset for
 * the new index. The action menu offers quick support (loaded from `ISupportService` and shown as
 * reply buttons), contact, and a close that asks for confirmation. Navigation messages are only
 * handled while the view is visible and the app is in the foreground.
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
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Buttons;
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
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar {

    public class LBVTabBarViewModel : BaseTabBarViewModel
    {
        /// <summary>
        /// Returned by `GetAnalyticsComponentName`; being static, it can be read without an
        /// instance.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.TabbarLbv;

        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IActionMenuService _actionMenuService;
        private readonly ISupportService _supportService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Subscription tokens double as flags: null means not subscribed, which makes each
        /// subscribe and unsubscribe method safe to call repeatedly.
        /// </summary>
        private MvxSubscriptionToken _tokenNavigation;
        private MvxSubscriptionToken _appToForegroundSubscriptionToken;
        private MvxSubscriptionToken _appToBackgroundSubscriptionToken;

        /// <summary>
        /// True between `ViewAppeared` and `ViewDisappeared`; `OnAppWentToForeground` reads it to
        /// decide whether to resubscribe to navigation messages.
        /// </summary>
        private bool _viewModelIsActive;

        /// <summary>
        /// Replies from the last successful quick-support load; null until then, and looked up by
        /// `FlowId` when a reply button is tapped.
        /// </summary>
        private List<SupportUserReply> _userReplies = null;

        /// <summary>
        /// Raised with the reply buttons built from a successful quick-support load; the list is
        /// empty when the service returned no replies.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> 
            OnOpenQuickSupportCommandSuccess;

        /// <summary>
        /// Raised before navigating to the support view for a tapped reply button.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);
        public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);
        public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);

        public string ImageResourceHelp => "basic_help";

        /// <summary>
        /// Every read builds a new command. Executing it stores the support load as an
        /// `MvxNotifyTask` in `LoadingQuickSupportTask`, so bindings can follow its running and
        /// failed state.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand =>
            MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));
        

        /// <summary>
        /// Like the other expression-bodied commands here, this returns a fresh command instance on
        /// every read.
        /// </summary>
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand());

        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(async () => await ExecuteContactCommand());

        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);
     
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        /// <summary>
        /// Static, so these values are shared by every instance and outlive any one of them;
        /// `SaveStateToBundle` and `ReloadFromBundle` carry them through state restoration.
        /// </summary>
        public static bool TaxReducationDaldaren;
        public static bool WorkingAtOtherEmployer;
        public static bool OtherEmployerTaxReductionActive;
        public static DateTime TaxReductionDate;
        public static bool ShowConfirmationPageOne;
        public static bool ShowConfirmationPageTwo;
        public static bool ShowConfirmationPageThree;

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(async () => await ExecuteCloseCommandAsync());

        /// <summary>
        /// History stack of tab indexes visited before each forward move; back navigation pops from
        /// its end.
        /// </summary>
        private List<int> _previousViewIndexes = new List<int>();

        /// <summary>
        /// Passed to the action menu service as the rectangle the menu is shown against: x 100, y
        /// 100, width 30, height 30.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        /// <summary>
        /// Used only while the introduction step is current; every later step switches to the
        /// `_defaultOther…` colours or `ColorSets.Background`.
        /// </summary>
        private static readonly Color _defaultFirstPageBackgroundColor =
            new OpcoOverrideColor(
                SolneriaColors.BrandPrimary,
                ColorSets.Background,
                PrinoraColors.BrandPrimary1
            );

        private static readonly Color _defaultFirstHeaderBackgroundColor =
            new OpcoOverrideColor(
                SolneriaColors.BrandPrimary,
                ColorSets.Background,
                PrinoraColors.BrandPrimary1
            );

        private static readonly Color _defaultFirstHeaderTextAndButtonTintColor =
            new OpcoOverrideColor(
                SolneriaColors.BrandTertiary,
                RalrenorColors.UIGrey60,
                PrinoraColors.BrandPrimary2
            );

        private static readonly Color _defaultOtherHeaderBackgroundColor =
            HeaderStyle.BaseHeaderStyle.BackgroundColor;

        private static readonly Color _defaultOtherHeaderTextAndButtonTintColor =
            NavigationBarStyles.NavigationBarStyle.TextAndButtonTintColor;

        private string _imageResourceBack = "arrows_chevron_left";
        public string ImageResourceBack
        {
            get => _imageResourceBack;
            set
            {
                SetProperty(ref _imageResourceBack, value);
            }
        }

        private string _imageResourceClose = "basic_close";
        public string ImageResourceClose
        {
            get => _imageResourceClose;
            set
            {
                SetProperty(ref _imageResourceClose, value);
            }
        }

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
        /// Filled from the quick-support reply's message text.
        /// </summary>
        private string _quickSupportTitleText;

        public string QuickSupportTitleText
        {
            get
            {
                return _quickSupportTitleText;
            }
            // Unlike the `SetProperty` setters, this raises a change notification even when the
            // value is unchanged.
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        private List<ActionMenuItem> _actionMenuItems;

        public List<ActionMenuItem> ActionMenuItems
        {
            get
            {
                return _actionMenuItems;
            }
            set
            {
                _actionMenuItems = value;
                RaisePropertyChanged(nameof(ActionMenuItems));
            }
        }

        /// <summary>
        /// Starts hidden because the flow opens on the introduction style;
        /// `UpdateHeaderTextAndBackgroundColorForCurrentIndex` shows the divider on every other
        /// step.
        /// </summary>
        private bool _hideDivider = true;
        public bool HideDivider
        {
            get => _hideDivider;
            set
            {
                SetProperty(ref _hideDivider, value);
            }
        }

        private Color _pageBackgroundColor = _defaultFirstPageBackgroundColor;
        public Color PageBackgroundColor
        {
            get => _pageBackgroundColor;
            set => SetProperty(ref _pageBackgroundColor, value);
        }

        private Color _headerBackgroundColor = _defaultFirstHeaderBackgroundColor;
        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                SetProperty(ref _headerBackgroundColor, value);
            }
        }

        private Color _headerTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
        public Color HeaderTextAndButtonTintColor
        {
            get => _headerTextAndButtonTintColor;
            set
            {
                SetProperty(ref _headerTextAndButtonTintColor, value);
            }
        }

        /// <summary>
        /// Replaced on each quick-support open; there is no public setter, so only
        /// `OpenQuickSupportCommand` assigns it.
        /// </summary>
        private MvxNotifyTask _loadingQuickSupportTask;

        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }

        public LBVTabBarViewModel(
            IDeviceInfoService deviceInfoService,
            IMvxMessenger mvxMessenger,
            IDialogService dialogService,
            IActionMenuService actionMenuService,
            ISupportService supportService,
            IServiceErrorHandlingService serviceErrorHandlingService
        )
        {
            _deviceInfoService = deviceInfoService;
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
            _actionMenuService = actionMenuService;
            _supportService = supportService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        protected override Task ExecuteBackCommand() => OnBackButtonClicked();

        /// <summary>
        /// Subscribing comes first so navigation messages are handled from the start. The order of
        /// `Tabs` fixes each step's index, and the default forward sequence in `OnNextStep` follows
        /// the same order. `InitialTabType` is used only when it is one of the seven types;
        /// otherwise `CurrentIndex` keeps its existing value. The header is styled last, after
        /// `base.Initialize`, for whichever index is then current.
        /// </summary>
        public override async Task Initialize()
        {
            await SubscribeToNavigationMessages();

            Tabs = ImmutableList.Create<Type>(
                typeof(LBVIntroductionSubViewModel),
                typeof(LBVApplySubViewModel),
                typeof(LBVOtherEmployerSubViewModel),
                typeof(LBVOtherEmployerAppliedSubViewModel),
                typeof(LBVApplyMultipleEmployerSubViewModel),
                typeof(LBVDateSelectionSubViewModel),
                typeof(LBVConfirmationSubViewModel)
            );

            if (InitialTabType != null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }

            // Tapping Help loads quick support, Contact opens the contact flow, and Close asks for
            // confirmation before leaving.
            ActionMenuItems = new List<ActionMenuItem>
            {
                new ActionMenuItem
                {
                    Text = ActionMenuHelpText,
                    ClickCommand = OpenQuickSupportCommand,
                },
                new ActionMenuItem
                {
                    Text = ActionMenuContactText,
                    ClickCommand = ContactCommand
                },
                new ActionMenuItem
                {
                    Text = ActionMenuCloseText,
                    ClickCommand = CloseCommand,
                }
            };


            await base.Initialize();
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
        }

        /// <summary>
        /// Navigates all seven sub view models at once and waits for every one to finish before
        /// marking the tabs loaded. Android alone gets an extra 100 ms pause before `TabsLoaded` is
        /// set and the initial tab is shown.
        /// </summary>
        protected override async Task LoadTabsAsync()
        {
            var tasks = new List<Task>
            {
                NavigationService.Navigate<LBVIntroductionSubViewModel>(),
                    NavigationService.Navigate<LBVApplySubViewModel>(),
                    NavigationService.Navigate<LBVOtherEmployerSubViewModel>(),
                    NavigationService.Navigate<LBVOtherEmployerAppliedSubViewModel>(),
                    NavigationService.Navigate<LBVApplyMultipleEmployerSubViewModel>(),
                    NavigationService.Navigate<LBVDateSelectionSubViewModel>(),
                    NavigationService.Navigate<LBVConfirmationSubViewModel>(),
            };

            await Task.WhenAll(tasks);

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                await Task.Delay(100);
            }

            TabsLoaded = true;

            await ShowInitialTab();
        }

        /// <summary>
        /// Keys are the property names; the literal `"_previousViewIndexes"` key must match the one
        /// used in `ReloadFromBundle`. The static flags are written as well, so they are restored
        /// together with this instance's header state and history.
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
            SaveStateToBundle(bundle, nameof(TaxReducationDaldaren), TaxReducationDaldaren);
            SaveStateToBundle(bundle, nameof(WorkingAtOtherEmployer), WorkingAtOtherEmployer);
            SaveStateToBundle(bundle, nameof(OtherEmployerTaxReductionActive), OtherEmployerTaxReductionActive);
            SaveStateToBundle(bundle, nameof(TaxReductionDate), TaxReductionDate);
            SaveStateToBundle(bundle, nameof(ShowConfirmationPageOne), ShowConfirmationPageOne);
            SaveStateToBundle(bundle, nameof(ShowConfirmationPageTwo), ShowConfirmationPageTwo);
            SaveStateToBundle(bundle, nameof(ShowConfirmationPageThree), ShowConfirmationPageThree);
            SaveStateToBundle(bundle, "_previousViewIndexes", _previousViewIndexes);
        }

        /// <summary>
        /// Each value falls back to its current value when the bundle lacks the key, so a partial
        /// bundle leaves those properties unchanged.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            HideDivider = ReloadFromBundle(state, nameof(HideDivider), HideDivider);
            HeaderBackgroundColor = ReloadFromBundle(state, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            HeaderTextAndButtonTintColor = ReloadFromBundle(state, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            PageBackgroundColor = ReloadFromBundle(state, nameof(PageBackgroundColor), PageBackgroundColor);
            QuickSupportTitleText = ReloadFromBundle(state, nameof(QuickSupportTitleText), QuickSupportTitleText);
            ScreenTitleText = ReloadFromBundle(state, nameof(ScreenTitleText), ScreenTitleText);
            ImageResourceBack = ReloadFromBundle(state, nameof(ImageResourceBack), ImageResourceBack);
            ImageResourceClose = ReloadFromBundle(state, nameof(ImageResourceClose), ImageResourceClose);
            TaxReducationDaldaren = ReloadFromBundle(state, nameof(TaxReducationDaldaren), TaxReducationDaldaren);
            WorkingAtOtherEmployer = ReloadFromBundle(state, nameof(WorkingAtOtherEmployer), WorkingAtOtherEmployer);
            OtherEmployerTaxReductionActive = ReloadFromBundle(state, nameof(OtherEmployerTaxReductionActive), OtherEmployerTaxReductionActive);
            TaxReductionDate = ReloadFromBundle(state, nameof(TaxReductionDate), TaxReductionDate);
            ShowConfirmationPageOne = ReloadFromBundle(state, nameof(ShowConfirmationPageOne), ShowConfirmationPageOne);
            ShowConfirmationPageTwo = ReloadFromBundle(state, nameof(ShowConfirmationPageTwo), ShowConfirmationPageTwo);
            ShowConfirmationPageThree = ReloadFromBundle(state, nameof(ShowConfirmationPageThree), ShowConfirmationPageThree);
            _previousViewIndexes = ReloadFromBundle(state, "_previousViewIndexes", _previousViewIndexes);
        }

        /// <summary>
        /// `async void` lifecycle override: exceptions cannot be awaited by the caller. Subscribing
        /// is idempotent, so repeated appearances do not stack handlers.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            _viewModelIsActive = true;

            await SubscribeToNavigationMessages();
            await SubscribeToAppForegroundMessages();
        }

        /// <summary>
        /// Unsubscribes navigation and app-state messages so steps of a hidden flow cannot move it;
        /// `ViewAppeared` restores both.
        /// </summary>
        public override async void ViewDisappeared()
        {
            base.ViewDisappeared();

            _viewModelIsActive = false;

            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
        }

        /// <summary>
        /// The sender's runtime type is passed on a forward move because `OnNextStep` picks the
        /// default next step from it when the message names no target.
        /// </summary>
        private async void OnTabNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
        {
            switch (message.NavigationType)
            {
                case OnlineOnboardingTabNavigationType.PreviousStep:
                    await OnPreviousStep(message.PreviousStepToNavigateTo);
                    break;

                case OnlineOnboardingTabNavigationType.NextStep:
                    await OnNextStep(message.Sender.GetType(), message.NavigateToType);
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
        /// Resubscribes on return to the foreground only if the view is still showing; otherwise it
        /// makes sure navigation stays unsubscribed.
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
        /// Navigation messages published while the app is in the background are dropped;
        /// `OnAppWentToForeground` restores the subscription.
        /// </summary>
        private void OnAppWentToBackground(EnterBackgroundMessage message)
        {
            UnsubscribeFromNavigationMessages();
        }

        private async Task OnBackButtonClicked()
        {
            SendAnalyticsBackEvent();
            await OnPreviousStep();
        }

        /// <summary>
        /// With an explicit target, the flow jumps there and cuts the history from the first
        /// occurrence of that index. For example, history [0,1,3,5] with target index 3 becomes
        /// [0,1] at index 3. Without a target, the introduction step closes the whole flow. Any
        /// other step pops the last history entry, or steps back one index when the history is
        /// empty. For example, history [0,1,4] at index 5 goes to index 4 with history [0,1]. The
        /// header is restyled afterwards, except when the flow closed.
        /// </summary>
        public async Task OnPreviousStep(Type previousStepToNavigateTo = null)
        {
            if (previousStepToNavigateTo != null)
            {
                var newCurrentIndex = Tabs.IndexOf(previousStepToNavigateTo);
                CurrentIndex = newCurrentIndex;
                if (_previousViewIndexes.Any())
                {
                    var index = _previousViewIndexes.FindIndex(x => x == CurrentIndex);
                    if (index >= 0)
                    {
                        _previousViewIndexes.RemoveRange(index, _previousViewIndexes.Count - index);
                    }
                }
            }
            else
            {
                if (CurrentIndex == Tabs.IndexOf(typeof(LBVIntroductionSubViewModel)))
                {
                    _previousViewIndexes.Clear();
                    await OnFinish();
                    return;
                }
                else
                {
                    if (_previousViewIndexes.Any())
                    {
                        try
                        {
                            // On failure, the catch falls back to the same one-step decrement used
                            // when there is no history.
                            var previousViewIndex = _previousViewIndexes.LastOrDefault();
                            CurrentIndex = previousViewIndex;
                            _previousViewIndexes.RemoveAt(_previousViewIndexes.Count - 1);
                        }
                        catch (Exception ex)
                        {
                            LogTrace.TaggedTrace(nameof(LBVTabBarViewModel), $"Exception while manipulation _previousViewIndexes in method OnPreviousStep()", ex);

                            CurrentIndex--;
                        }
                    }
                    else
                    {
                        CurrentIndex--;
                    }
                }
            }

            await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
        }

        /// <summary>
        /// The current index is pushed before moving, so `OnPreviousStep` can return here. An
        /// explicit target overrides the fixed sequence: introduction, apply, other employer, other
        /// employer applied, multiple employer, date selection, confirmation. Confirmation finishes
        /// the flow instead of moving. A sender type outside these seven throws
        /// `InvalidOperationException`.
        /// </summary>
        public async Task OnNextStep(Type currentViewModelType, Type nextStepToNavigateTo = null)
        {
            _previousViewIndexes.Add(CurrentIndex);
            
            if (nextStepToNavigateTo != null)
            {
                var newCurrentIndex = Tabs.IndexOf(nextStepToNavigateTo);
                CurrentIndex = newCurrentIndex;
            }
            else
            {
                if (currentViewModelType == typeof(LBVIntroductionSubViewModel))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(LBVApplySubViewModel));
                }
                else if (currentViewModelType == typeof(LBVApplySubViewModel))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(LBVOtherEmployerSubViewModel));
                }
                else if (currentViewModelType == typeof(LBVOtherEmployerSubViewModel))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(LBVOtherEmployerAppliedSubViewModel));
                }
                else if (currentViewModelType == typeof(LBVOtherEmployerAppliedSubViewModel))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(LBVApplyMultipleEmployerSubViewModel));
                }
                else if (currentViewModelType == typeof(LBVApplyMultipleEmployerSubViewModel))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(LBVDateSelectionSubViewModel));
                }
                else if (currentViewModelType == typeof(LBVDateSelectionSubViewModel))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(LBVConfirmationSubViewModel));
                }
                else if (currentViewModelType == typeof(LBVConfirmationSubViewModel))
                {
                    await OnFinish();
                    return;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }

            await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
        }

        /// <summary>
        /// Completes synchronously. Only the introduction and confirmation steps are special:
        /// introduction hides the divider and uses the first-step colours with no title.
        /// Confirmation shows a localized title, and every other step gets the standard colours
        /// with an empty title.
        /// </summary>
        private Task UpdateHeaderTextAndBackgroundColorForCurrentIndex()
        {
            if (CurrentIndex == Tabs.IndexOf(typeof(LBVIntroductionSubViewModel)))
            {
                HideDivider = true;
                PageBackgroundColor = _defaultFirstPageBackgroundColor;
                HeaderBackgroundColor = _defaultFirstHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
                ScreenTitleText = string.Empty;
            }
            else if(CurrentIndex == Tabs.IndexOf(typeof(LBVConfirmationSubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_lbv_confirmation_screentitle_title, TextType.Title);
            }
            else
            {
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = string.Empty;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows a two-button dialog. The positive button closes the flow through
        /// `OnFinishConfirmed`, and the negative button does nothing.
        /// </summary>
        public async Task OnFinishWithWarning()
        {
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_administration_close_body, TextType.Title),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_confirm,TextType.Title),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_cancel,TextType.Title),
            }, 
                OnFinishConfirmed, 
                OnFinishCancelled);
        }

        /// <summary>
        /// The checkbox state supplied by the dialog is ignored on both paths.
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
        /// Both subscriptions are dropped before closing, so no navigation or app-state message
        /// reaches this instance after it is closed.
        /// </summary>
        public async Task OnFinish()
        {
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();

            await NavigationService.Close(this);
        }

        /// <summary>
        /// The null check keeps a single subscription. The token is stored both to detect an
        /// existing subscription and to unsubscribe later.
        /// </summary>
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

        /// <summary>
        /// Foreground and background tokens are checked separately, so a call fills in whichever
        /// one is missing.
        /// </summary>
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

        /// <summary>
        /// Clearing each token lets a later `SubscribeToAppForegroundMessages` subscribe again.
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
        /// Logs the tap, then opens the offline preboarding screen in its contact mode; this flow
        /// stays open underneath.
        /// </summary>
        private async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(
                OnboardingOfflineProcessType.Contact);
        }

        /// <summary>
        /// No-op; closing the quick-support panel needs no state change here.
        /// </summary>
        private Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Close always goes through the confirmation dialog; only its positive button actually
        /// closes the flow.
        /// </summary>
        private Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            return OnFinishWithWarning();
        }

        /// <summary>
        /// A null or empty reply list yields an empty button list rather than null. Every button
        /// shares `SupportUserReplyButtonCommand`, and its `FlowId` is the key used to find the
        /// matching reply when it is tapped.
        /// </summary>
        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var replyButtons = new List<SupportUserReplyButton>();

            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {

                    replyButtons.Add(new SupportUserReplyButton
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return replyButtons;
        }

        /// <summary>
        /// The outcome arrives only through the two callbacks: `GetSupportShortcutStepSuccess`
        /// fills the title and buttons, and `GetSupportShortcutStepFailure` routes the status to
        /// error handling.
        /// </summary>
        private async Task ExecuteSupportCommand()
        {
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_LBV,
                                                   GetSupportShortcutStepSuccess,
                                                   GetSupportShortcutStepFailure);
        }
        
        /// <summary>
        /// Passes the failed status and the calling service method's name to the shared error
        /// handler.
        /// </summary>
        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_supportService.GetShortcutStepAsync));
        }

        /// <summary>
        /// The event is raised first so listeners can react before navigation starts. The reply is
        /// the first one from the last load whose `FlowId` matches the button. Its action text goes
        /// to analytics, and the whole reply is serialized to JSON as the support view's navigation
        /// parameter.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);

            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);
            SendAnalytics(
                AnalyticsEvents.event_tap_onboarding_help_question,
                new Dictionary<string, object> { { AnalyticsEvents.parameter_link_title, reply.ActionText} });

            string navigationObject = JsonConverter?.SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Logs the tap, then shows the three menu items against
        /// `CoordinatesAndSizeTriggeringView`.
        /// </summary>
        private Task ShowActionMenu()
        {
            SendAnalytics(
               AnalyticsEvents.event_tap_onboarding_help_menu);
            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, ActionMenuItems);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null result sets the title and replies to null and produces an empty button list. The
        /// buttons are handed to listeners through the event rather than stored in a property.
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
}
