/*
 * Runs a seven-step personal-information onboarding flow inside a tab bar, where each step is its
 * own sub-view-model at a fixed position in Tabs. Initialize sets that order, applies any
 * requested start tab and builds the action menu, and LoadTabsAsync opens every step at once
 * before the initial tab is shown. Navigation messages received over the messenger move
 * CurrentIndex, using either a target type or the sender's type, and the header is then restyled
 * for the new step. Messenger subscriptions follow view visibility and app foreground state, and
 * both are removed before the flow is left. A quick-support path fetches help replies, turns them
 * into buttons and opens the support screen for a tapped reply.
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
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar
{
    /// <summary>
    /// Tabs holds the step order and the base class's CurrentIndex marks the visible step. Every
    /// step lookup below goes through Tabs.IndexOf, so each branch depends on its step type being
    /// present in Tabs.
    /// </summary>
    public class PersonalInformationTabBarViewModel : BaseTabBarViewModel
    {
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IActionMenuService _actionMenuService;
        private readonly ISupportService _supportService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Each token is non-null only while subscribed. The subscribe helpers assign with ??=, so
        /// a token must be reset to null after unsubscribing before a later subscribe can take
        /// effect.
        /// </summary>
        private MvxSubscriptionToken? _tokenNavigation;
        private MvxSubscriptionToken? _appToForegroundSubscriptionToken;
        private MvxSubscriptionToken? _appToBackgroundSubscriptionToken;
        /// <summary>
        /// Set true in ViewAppeared and false in ViewDisappeared. OnAppWentToForeground reads it to
        /// decide whether step navigation messages should be listened to again.
        /// </summary>
        private bool _viewModelIsActive;
        /// <summary>
        /// Replies from the last successful quick-support fetch, and a tapped reply button is
        /// matched back to one of them by FlowId. It is null until a fetch succeeds, and also when
        /// the result carried no replies.
        /// </summary>
        private List<SupportUserReply>? _userReplies;

        /// <summary>
        /// This field is static, so every instance of the class shares it. It holds the step type
        /// last resolved by SetCurrentViewModelType and keeps its old value when the current tab
        /// matches no branch there.
        /// </summary>
        public static Type? CurrentViewModelType;

        /// <summary>
        /// Raised after a quick-support fetch succeeds, carrying the buttons built from the
        /// returned replies. The list is empty rather than null when there were no replies.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>?>? OnOpenQuickSupportCommandSuccess;

        /// <summary>
        /// Raised with null event args just before a reply button opens the support screen.
        /// </summary>
        public event EventHandler? WillNavigateToSupportView;

        /// <summary>
        /// Anchor area handed to the action menu service: by default x 100, y 100, 30 wide and 30
        /// high. It is a public field, so callers can replace it before the menu is shown.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        private string _screenTitleText;
        public string ScreenTitleText
        {
            get { return _screenTitleText; }
            set { SetProperty(ref _screenTitleText, value); }
        }

        private string _quickSupportTitleText;
        /// <summary>
        /// Unlike the SetProperty setters in this class, this setter assigns and raises
        /// PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public string QuickSupportTitleText
        {
            get { return _quickSupportTitleText; }
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        /// <summary>
        /// Static counterpart of GetAnalyticsComponentName, so the name can be read without an
        /// instance.
        /// </summary>
        public static string AnalyticsComponentName => TabbarPersonalInformation;

        public string ActionMenuHelpText
            => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);
        public string ActionMenuContactText
            => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);
        public string ActionMenuCloseText
            => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);
        public string ImageResourceHelp => "basic_help";
        /// <summary>
        /// Each read of these command properties builds a new command object. ActionMenuItems keeps
        /// the ones made during Initialize, and each reply button gets its own when created.
        /// Running this command stores the support fetch in LoadingQuickSupportTask, so its
        /// progress can be bound.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(async () => await ExecuteSupportCommand()));
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand());
        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(async () => await ExecuteContactCommand());
        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        /// <summary>
        /// Assigned once in Initialize and passed whole to the action menu service by
        /// ShowActionMenu. Replacing the list raises PropertyChanged, but changing items inside it
        /// does not.
        /// </summary>
        public List<ActionMenuItem> ActionMenuItems
        {
            get => _actionMenuItems;
            set
            {
                _actionMenuItems = value;
                RaisePropertyChanged(nameof(ActionMenuItems));
            }
        }

        private string _imageResourceBack = "arrows_chevron_left";
        public string ImageResourceBack
        {
            get { return _imageResourceBack; }
            set { SetProperty(ref _imageResourceBack, value); }
        }

        private string _imageResourceClose = "basic_close";
        public string ImageResourceClose
        {
            get { return _imageResourceClose; }
            set { SetProperty(ref _imageResourceClose, value); }
        }

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

        private bool _hideDivider = true;
        public bool HideDivider
        {
            get { return _hideDivider; }
            set { SetProperty(ref _hideDivider, value); }
        }

        /// <summary>
        /// Styles for the first, introduction step. The page background and the first header
        /// background are built from the same three OpcoOverrideColor arguments.
        /// </summary>
        private static readonly Color _defaultPageBackgroundColor = new OpcoOverrideColor(
            SolneriaColors.BrandPrimary,
            MileFen.Core.Resources.ColorSets.ColorSets.Background,
            PrinoraColors.BrandPrimary1);
        private Color _pageBackgroundColor = _defaultPageBackgroundColor;
        public Color PageBackgroundColor
        {
            get => _pageBackgroundColor;
            set => SetProperty(ref _pageBackgroundColor, value);
        }

        private static readonly Color _defaultFirstHeaderBackgroundColor = new OpcoOverrideColor(
            SolneriaColors.BrandPrimary,
            MileFen.Core.Resources.ColorSets.ColorSets.Background,
            PrinoraColors.BrandPrimary1);
        private Color _headerBackgroundColor = _defaultFirstHeaderBackgroundColor;
        public Color HeaderBackgroundColor
        {
            get { return _headerBackgroundColor; }
            set { SetProperty(ref _headerBackgroundColor, value); }
        }

        private static readonly Color _defaultFirstHeaderTextAndButtonTintColor = new OpcoOverrideColor(
            SolneriaColors.BrandTertiary,
            RalrenorColors.UIGrey60,
            PrinoraColors.BrandPrimary2);
        private Color _headerTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
        public Color HeaderTextAndButtonTintColor
        {
            get { return _headerTextAndButtonTintColor; }
            set { SetProperty(ref _headerTextAndButtonTintColor, value); }
        }

        /// <summary>
        /// Header styles shared by every step after the introduction, taken from the common header
        /// and navigation bar styles.
        /// </summary>
        private static readonly Color _defaultOtherHeaderBackgroundColor =
            MileFen.Core.Resources.Styles.Headers.HeaderStyle.BaseHeaderStyle.BackgroundColor;
        private static readonly Color _defaultOtherHeaderTextAndButtonTintColor =
            MileFen.Core.Resources.Styles.NavigationBars.NavigationBarStyles.NavigationBarStyle
                .TextAndButtonTintColor;

        private List<ActionMenuItem> _actionMenuItems;
        private MvxNotifyTask? _loadingQuickSupportTask;

        /// <summary>
        /// Wraps the latest quick-support fetch started by OpenQuickSupportCommand. It is null
        /// until the command first runs, and only this class can replace it.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }

        public PersonalInformationTabBarViewModel(
            IDeviceInfoService deviceInfoService,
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
        /// Maps CurrentIndex back to a step type by comparing it to each type's position in Tabs,
        /// and the first match wins. For example, with the order set in Initialize, CurrentIndex 2
        /// equals Tabs.IndexOf(Contact) and stores PersonalInformationContactSubViewModel. An index
        /// with no branch here leaves CurrentViewModelType unchanged.
        /// </summary>
        private void SetCurrentViewModelType()
        {
            if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationIntroductionSubViewModel)))
            {
                CurrentViewModelType = typeof(PersonalInformationIntroductionSubViewModel);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationProfileSubViewModel)))
            {
                CurrentViewModelType = typeof(PersonalInformationProfileSubViewModel);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationContactSubViewModel)))
            {
                CurrentViewModelType = typeof(PersonalInformationContactSubViewModel);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationAddressSubViewModel)))
            {
                CurrentViewModelType = typeof(PersonalInformationAddressSubViewModel);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationBankSubViewModel)))
            {
                CurrentViewModelType = typeof(PersonalInformationBankSubViewModel);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationConfirmationSubViewModel)))
            {
                CurrentViewModelType = typeof(PersonalInformationConfirmationSubViewModel);
            }
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// The base back button is routed to OnPreviousStep with no target. On the introduction
        /// step, back therefore closes the whole flow instead of moving a tab.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            return OnBackButtonClicked();
        }

        /// <summary>
        /// Order matters here. Tabs must be built before InitialTabType is looked up in it, and the
        /// header is styled only after base initialization, using whatever CurrentIndex is by then.
        /// </summary>
        public override async Task Initialize()
        {
            // Subscribing before the tabs load lets step messages be handled from the start. The
            // ??= in SubscribeToNavigationMessages makes the later call from ViewAppeared add
            // nothing.
            await SubscribeToNavigationMessages();

            // This order fixes the step indices 0 through 6 used by every IndexOf lookup. The
            // navigations in LoadTabsAsync are listed in the same order.
            Tabs = ImmutableList.Create(
                typeof(PersonalInformationIntroductionSubViewModel),
                typeof(PersonalInformationProfileSubViewModel),
                typeof(PersonalInformationContactSubViewModel),
                typeof(PersonalInformationAddressSubViewModel),
                typeof(PersonalInformationBankSubViewModel),
                typeof(PersonalInformationSROISubViewModel),
                typeof(PersonalInformationConfirmationSubViewModel)
            );

            // A requested start tab is applied only if it is one of these steps. Otherwise
            // CurrentIndex keeps whatever value the base class gave it.
            if (InitialTabType is not null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);

                SetCurrentViewModelType();
            }

            // Built once here, so the menu's commands are the instances created at this moment.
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

            await base.Initialize();
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
        }

        /// <summary>
        /// Opens all seven step view models concurrently and waits for every one before marking the
        /// tabs loaded. If any navigation task faults, Task.WhenAll rethrows and TabsLoaded stays
        /// false.
        /// </summary>
        protected override async Task LoadTabsAsync()
        {
            var tasks = new List<Task>
            {
                this.NavigationService.Navigate<PersonalInformationIntroductionSubViewModel>(),
                this.NavigationService.Navigate<PersonalInformationProfileSubViewModel>(),
                this.NavigationService.Navigate<PersonalInformationContactSubViewModel>(),
                this.NavigationService.Navigate<PersonalInformationAddressSubViewModel>(),
                this.NavigationService.Navigate<PersonalInformationBankSubViewModel>(),
                this.NavigationService.Navigate<PersonalInformationSROISubViewModel>(),
                this.NavigationService.Navigate<PersonalInformationConfirmationSubViewModel>()
            };
            await Task.WhenAll(tasks);

            // Only Android gets an extra 100 ms pause between the navigations finishing and
            // TabsLoaded being set.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                await Task.Delay(100);
            }
            TabsLoaded = true;

            // ShowInitialTab runs only after TabsLoaded has been set to true.
            await ShowInitialTab();
        }

        /// <summary>
        /// Persists eight header and title values so the current step's look survives a state save.
        /// The keys are the property names via nameof, so renaming a property changes its key and
        /// an older bundle will no longer match it.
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

        /// <summary>
        /// Restores the same eight keys that SaveStateToBundle writes. It assigns through the
        /// property setters, so bound views are notified of each restored value.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            HideDivider = ReloadFromBundle<bool>(state, nameof(HideDivider), HideDivider);
            HeaderBackgroundColor = ReloadFromBundle<Color>(state, nameof(HeaderBackgroundColor), HeaderBackgroundColor);
            HeaderTextAndButtonTintColor = ReloadFromBundle<Color>(state, nameof(HeaderTextAndButtonTintColor), HeaderTextAndButtonTintColor);
            PageBackgroundColor = ReloadFromBundle<Color>(state, nameof(PageBackgroundColor), PageBackgroundColor);
            QuickSupportTitleText = ReloadFromBundle<string>(state, nameof(QuickSupportTitleText), QuickSupportTitleText);
            ScreenTitleText = ReloadFromBundle<string>(state, nameof(ScreenTitleText), ScreenTitleText);
            ImageResourceBack = ReloadFromBundle<string>(state, nameof(ImageResourceBack), ImageResourceBack);
            ImageResourceClose = ReloadFromBundle<string>(state, nameof(ImageResourceClose), ImageResourceClose);
        }

        /// <summary>
        /// Marks the view model active and makes sure both the navigation and the app-lifecycle
        /// subscriptions exist. The subscribe helpers skip any token that is already set, so
        /// repeated appearances do not stack handlers.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            
            _viewModelIsActive = true;

            await SubscribeToNavigationMessages();

            await SubscribeToAppForegroundMessages();
        }

        /// <summary>
        /// Drops all three subscriptions while the view is hidden, so step messages sent meanwhile
        /// are not acted on.
        /// </summary>
        public override async void ViewDisappeared()
        {
            base.ViewDisappeared();

            _viewModelIsActive = false;

            await UnsubscribeFromNavigationMessages();

            await UnsubscribeFromAppForegroundMessages();
        }

        /// <summary>
        /// Dispatches a step message. PreviousStep may carry a target type, and NextStep treats the
        /// sender's runtime type as the step that finished. A navigation type matching none of
        /// these cases does nothing.
        /// </summary>
        private async void OnTabsNavigationMessageReceived(OnlineOnboardingTabNavigationMessage message)
        {
            switch (message.NavigationType)
            {
                case OnlineOnboardingTabNavigationType.PreviousStep:
                    await OnPreviousStep(message.PreviousStepToNavigateTo);
                    break;
                case OnlineOnboardingTabNavigationType.NextStep:
                    // A message with no sender passes null here. Null matches no step in
                    // OnNextStep and ends in its InvalidOperationException.
                    await OnNextStep(message.Sender?.GetType());
                    break;
                case OnlineOnboardingTabNavigationType.Finish:
                    await OnFinish();
                    break;
                case OnlineOnboardingTabNavigationType.FinishWithWarning:
                    await OnFinishWithWarning();
                    break;
                case OnlineOnboardingTabNavigationType.BackToHome:
                    await OnBackToHome();
                    break;
            }
        }

        /// <summary>
        /// Returning to the foreground restores the navigation subscription only while the view is
        /// showing. For a hidden view it makes sure the subscription stays removed. Both helpers
        /// finish synchronously, which is why they are not awaited.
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
        /// Navigation messages are not handled while the app is in the background. The foreground
        /// handler decides whether to listen again.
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
        /// With a target type, jumps straight to that step if it is in Tabs and otherwise stays
        /// put, but still refreshes the type and the header. Without a target, steps back one tab
        /// by a fixed mapping, for example from Bank (index 4) to Address (index 3). On the
        /// introduction step it closes the flow instead, and an index matching no step throws
        /// InvalidOperationException.
        /// </summary>
        public async Task OnPreviousStep(Type? previousStepToNavigateTo = null)
        {
            if (previousStepToNavigateTo is not null)
            {
                var newCurrentIndex = -1;
                newCurrentIndex = Tabs.IndexOf(previousStepToNavigateTo);
                // IndexOf returns -1 for a type that is not a step, and in that case CurrentIndex
                // is left as it was.
                if (!newCurrentIndex.Equals(-1))
                {
                    CurrentIndex = newCurrentIndex;
                }
            }
            else
            {
                if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationIntroductionSubViewModel)))
                {
                    // Going back from the first step leaves the flow entirely. The return skips
                    // the header refresh because this view model is being closed.
                    await OnFinish();
                    return;
                }
                if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationProfileSubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PersonalInformationIntroductionSubViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationContactSubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PersonalInformationProfileSubViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationBankSubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(
                       typeof(PersonalInformationAddressSubViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationAddressSubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PersonalInformationContactSubViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationSROISubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PersonalInformationBankSubViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationConfirmationSubViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PersonalInformationSROISubViewModel));
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            // Both paths end here, so CurrentViewModelType and the header always follow the new
            // CurrentIndex.
            SetCurrentViewModelType();
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
        }

        /// <summary>
        /// Moves forward based on the step that finished, not on CurrentIndex, so a message from a
        /// step other than the visible one advances relative to its sender. For example, a sender
        /// of type PersonalInformationBankSubViewModel sets CurrentIndex to Tabs.IndexOf(SROI),
        /// which is 5. The confirmation step closes the flow, and any other type, null included,
        /// throws InvalidOperationException.
        /// </summary>
        public async Task OnNextStep(Type currentViewModelType)
        {
            if (currentViewModelType == typeof(PersonalInformationIntroductionSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(
                   typeof(PersonalInformationProfileSubViewModel));
            }
            else if (currentViewModelType == typeof(PersonalInformationProfileSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(
                   typeof(PersonalInformationContactSubViewModel));
            }
            else if (currentViewModelType == typeof(PersonalInformationContactSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(
                   typeof(PersonalInformationAddressSubViewModel));
            }
            else if (currentViewModelType == typeof(PersonalInformationAddressSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(
                   typeof(PersonalInformationBankSubViewModel));
            }
            else if (currentViewModelType == typeof(PersonalInformationBankSubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(
                   typeof(PersonalInformationSROISubViewModel));
            }
            else if (currentViewModelType == typeof(PersonalInformationSROISubViewModel))
            {
                CurrentIndex = Tabs.IndexOf(
                   typeof(PersonalInformationConfirmationSubViewModel));
            }
            else if (currentViewModelType == typeof(PersonalInformationConfirmationSubViewModel))
            {
                await OnFinish();
                return;
            }
            else
            {
                throw new InvalidOperationException();
            }
            SetCurrentViewModelType();
            await UpdateHeaderTextAndBackgroundColorForCurrentIndex();
        }

        /// <summary>
        /// Removes both subscriptions before opening HomeSubViewModel. Unlike OnFinish, this
        /// navigates onward instead of closing this view model.
        /// </summary>
        private async Task OnBackToHome()
        {
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
            await NavigationService.Navigate<HomeSubViewModel>();
        }

        /// <summary>
        /// Restyles the header for the visible step. The introduction step hides the divider, uses
        /// the brand colors and shows no title. Every later step shows the divider and uses the
        /// shared header colors, differing only in its title text. An index matching no step
        /// changes nothing, and the work runs synchronously before a completed task is returned.
        /// </summary>
        private Task UpdateHeaderTextAndBackgroundColorForCurrentIndex()
        {
            if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationIntroductionSubViewModel)))
            {
                HideDivider = true;
                PageBackgroundColor = _defaultPageBackgroundColor;
                HeaderBackgroundColor = _defaultFirstHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
                ScreenTitleText = string.Empty;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationProfileSubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = MileFen.Core.Resources.ColorSets.ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_personalinformation_profile_header_title, TextType.Title);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationContactSubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = MileFen.Core.Resources.ColorSets.ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_personalinformation_contact_header_title, TextType.Title);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationAddressSubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = MileFen.Core.Resources.ColorSets.ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_personalinformation_address_header_title, TextType.Title);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationBankSubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = MileFen.Core.Resources.ColorSets.ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_personalinformation_banknumber_header_title, TextType.Title);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationSROISubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = MileFen.Core.Resources.ColorSets.ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_personalInformation_srio_header_title, TextType.Title);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInformationConfirmationSubViewModel)))
            {
                HideDivider = false;
                PageBackgroundColor = MileFen.Core.Resources.ColorSets.ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
                ScreenTitleText = TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_header_title, TextType.Title);
            }

            return Task.CompletedTask;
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

        /// <summary>
        /// The close menu item does not close the flow directly. It logs the tap and asks for
        /// confirmation through OnFinishWithWarning.
        /// </summary>
        private Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            return OnFinishWithWarning();
        }

        /// <summary>
        /// Shows a two-button confirmation dialog. Confirming ends in OnFinish and cancelling does
        /// nothing, and the flag passed to both callbacks is ignored. A FinishWithWarning step
        /// message also reaches this method.
        /// </summary>
        public async Task OnFinishWithWarning()
        {
            await _dialogService.ShowDoubleButtonDialog(
                      new DialogSettings
                      {
                          TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                          BodyText = TextService.Format(Messages.Messages.onboarding_online_administration_close_body, TextType.Title),
                          PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_confirm, TextType.Title),
                          NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_administration_close_cancel, TextType.Title)
                      },
                      OnFinishConfirmed,
                      OnFinishCancelled);
        }

        private Task OnFinishCancelled(bool isChecked)
        {
            return Task.CompletedTask;
        }

        private Task OnFinishConfirmed(bool isChecked)
        {
            return OnFinish();
        }

        /// <summary>
        /// Shared exit path. Both subscriptions are removed first so no step message is handled
        /// while closing, and then this view model closes itself through the navigation service.
        /// </summary>
        public async Task OnFinish()
        {
            await UnsubscribeFromNavigationMessages();

            await UnsubscribeFromAppForegroundMessages();

            await NavigationService.Close(this);
        }

        /// <summary>
        /// The ??= makes this idempotent: a second call while subscribed keeps the existing token
        /// and adds no second handler.
        /// </summary>
        private Task SubscribeToNavigationMessages()
        {
            _tokenNavigation ??= _mvxMessenger
                    .Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabsNavigationMessageReceived);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Resetting the token to null is what allows SubscribeToNavigationMessages to subscribe
        /// again later.
        /// </summary>
        private Task UnsubscribeFromNavigationMessages()
        {
            if (_tokenNavigation is not null)
            {
                _mvxMessenger.Unsubscribe<OnlineOnboardingTabNavigationMessage>(_tokenNavigation);
                _tokenNavigation = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Uses the same idempotent pattern for the foreground and background messages. If the
        /// messenger were null, both tokens would stay null.
        /// </summary>
        private Task SubscribeToAppForegroundMessages()
        {
            _appToForegroundSubscriptionToken ??= _mvxMessenger?
                    .Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
            _appToBackgroundSubscriptionToken ??= _mvxMessenger?
                    .Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken is not null)
            {
                _mvxMessenger.Unsubscribe<EnterForegroundMessage>(_appToForegroundSubscriptionToken);
                _appToForegroundSubscriptionToken = null;
            }
            if (_appToBackgroundSubscriptionToken is not null)
            {
                _mvxMessenger.Unsubscribe<EnterBackgroundMessage>(_appToBackgroundSubscriptionToken);
                _appToBackgroundSubscriptionToken = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds one button per reply in the replies' order, each carrying the reply's text and
        /// FlowId so a tap can be matched back to it. Null or empty input yields an empty list,
        /// never null.
        /// </summary>
        private List<SupportUserReplyButton>? CreateReplyButtons(List<SupportUserReply>? replies)
        {
            var result = new List<SupportUserReplyButton>();
            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {
                    result.Add(new SupportUserReplyButton
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the support service for the general onboarding shortcut step. The outcome arrives
        /// through the success or failure callback, not as a return value.
        /// </summary>
        private async Task ExecuteSupportCommand()
        {
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_General,
                                                        GetSupportShortcutStepSuccess,
                                                        GetSupportShortcutStepFailure);
        }

        /// <summary>
        /// Hands the failed status to the shared error handler, tagged with the service method's
        /// name.
        /// </summary>
        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_supportService.GetShortcutStepAsync));
        }

        /// <summary>
        /// Raises WillNavigateToSupportView first, then finds the stored reply with the tapped
        /// button's FlowId, logs its text, and passes it to SupportViewModel as a JSON string. It
        /// relies on a matching reply from the last successful fetch being in _userReplies, since
        /// the analytics line reads that reply's ActionText.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);

            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_link_title, reply.ActionText }
            });
            // The reply is serialized because SupportViewModel takes its navigation parameter as a
            // string.
            string navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);

            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Logs the tap, then asks the service to show ActionMenuItems anchored at
        /// CoordinatesAndSizeTriggeringView. A completed task is returned straight after that call.
        /// </summary>
        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);

            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, ActionMenuItems);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores the reply text as the title and keeps the replies for the later FlowId lookup,
        /// then raises OnOpenQuickSupportCommandSuccess with the buttons. A null result sets both
        /// to null and raises the event with an empty list.
        /// </summary>
        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            QuickSupportTitleText = result?.MessageText;

            _userReplies = result?.UserReplies;
            var orderedReplyButtons = CreateReplyButtons(_userReplies);
            OnOpenQuickSupportCommandSuccess?.Invoke(this, orderedReplyButtons);

            return Task.CompletedTask;
        }
    }
}
