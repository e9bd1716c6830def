/*
 * Runs a ten-step document photo flow as tabs inside one tab bar screen. Initialize fixes the tab
 * order, LoadTabsAsync creates every tab view model, and each step then changes CurrentIndex. The
 * tab view models send OnlineOnboardingTabNavigationMessage through the messenger, and the handler
 * routes each request to methods that choose the next index, skipping front or back photo steps
 * according to the static FileRequirements list through IsNeeded. After every move the header and
 * page colours are restyled for the new tab. The photo paths, requirements and orientation flags
 * are static and are saved to the state bundle, while an action menu offers help, contact and
 * close.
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
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.ColorSets;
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
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    /// <summary>
    /// Also owns the subscription tokens for the navigation, foreground and background messages; a
    /// null token means "not subscribed", which lets every subscribe and unsubscribe helper run any
    /// number of times.
    /// </summary>
    public class DocumentVerificationTabBarViewModel : BaseTabBarViewModel
    {
        /// <summary>
        /// Works out to about 0.6306, so it is below 1, like AspectRatioPassportFrontside.
        /// </summary>
        public const double AspectRatioIDCard = 5398 / 8560d;
        /// <summary>
        /// A const may refer to one declared below it, so the order of these lines does not matter;
        /// the result is about 0.7040, the inverse of the backside ratio.
        /// </summary>
        public const double AspectRatioPassportFrontside = 1 / AspectRatioPassportBackside;
        public const double AspectRatioPassportBackside = 1.4204545454545454; // 125mm / 88mm. See https://en.wikipedia.org/wiki/Passport#Biographic_data_page_(photo_page) .
        
        /// <summary>
        /// These first-header defaults are used only on the introduction tab and are also the
        /// starting values of the matching backing fields below.
        /// </summary>
        private static readonly Color _defaultPageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
        private static readonly Color _defaultFirstHeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
        private static readonly Color _defaultFirstHeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
        /// <summary>
        /// Read once when the class is initialised, so later changes to the shared header or
        /// navigation bar styles do not reach these two fields.
        /// </summary>
        private static readonly Color _defaultOtherHeaderBackgroundColor = HeaderStyle.BaseHeaderStyle.BackgroundColor;
        private static readonly Color _defaultOtherHeaderTextAndButtonTintColor = NavigationBarStyles.NavigationBarStyle.TextAndButtonTintColor;

        /// <summary>
        /// Returned by GetAnalyticsComponentName for the tab bar as a whole, whichever tab is
        /// showing.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.TabbarDocumentVerification;

        /// <summary>
        /// A public field handed as-is to the action menu service in ShowActionMenu, so whatever
        /// rectangle it holds at that moment decides where the menu is anchored.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new Rectangle(100, 100, 30, 30);

        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IActionMenuService _actionMenuService;
        private readonly ISupportService _supportService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Null whenever the navigation messages are not subscribed; SubscribeToNavigationMessages
        /// checks it to avoid a second subscription.
        /// </summary>
        private MvxSubscriptionToken _tokenNavigation;
        private MvxSubscriptionToken _appToForegroundSubscriptionToken;
        private MvxSubscriptionToken _appToBackgroundSubscriptionToken;

        /// <summary>
        /// Set to true in ViewAppeared and to false in UnsubscribeFromMessages;
        /// OnAppWentToForeground reads it to decide whether to restore the navigation subscription.
        /// </summary>
        private bool _viewModelIsActive;
        /// <summary>
        /// Filled by GetSupportShortcutStepSuccess and later searched by FlowId when a reply button
        /// is tapped.
        /// </summary>
        private List<SupportUserReply> _userReplies;

        /// <summary>
        /// Raised with the reply buttons built from the support service answer. The list is empty,
        /// never null, when there were no replies.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
        /// <summary>
        /// Raised with null event args just before navigating to SupportViewModel.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;
        public string ActionMenuHelpText => TextService.Format(Messages.Messages.actions_menu_help_action, TextType.Action);
        public string ActionMenuContactText => TextService.Format(Messages.Messages.actions_menu_contact_action, TextType.Action);
        public string ActionMenuCloseText => TextService.Format(Messages.Messages.actions_menu_close_action, TextType.Action);
        public string ImageResourceHelp => "basic_help";

        /// <summary>
        /// A new command is built on every read, so each binding or caller gets its own instance.
        /// </summary>
        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);

        /// <summary>
        /// These static fields are shared by every instance and by any code that reads them. They
        /// outlive this view model and are round-tripped through SaveStateToBundle and
        /// ReloadFromBundle.
        /// </summary>
        public static string FrontsidePhotoFilePath;
        public static string BacksidePhotoFilePath;
        /// <summary>
        /// When null, IsNeeded reports every type except Selfie as not needed, which sends the flow
        /// past the frontside steps.
        /// </summary>
        public static List<IdentificationFileRequirement> FileRequirements; // We can set all the requirements before we know what the requirement is on the backside, so we might as well just put all requirements in the same field.
        public static bool FrontsideDocumentPhotoHorizontal;
        public static bool BacksideDocumentPhotoHorizontal;

        // https://github.com/MvvmCross/MvvmCross/issues/3250
        // The ViewDestroy method is broken and doesn't properly destroy the ViewModel. That means that the view could still be receiving events and invoking RaisePropertyChanged on disposed subscription targets.
        // See for example https://github.com/MvvmCross/MvvmCross/issues/3289 .
        // Workaround: Clean up manually with a call to UnsubscribeFromMessages() in shutdown code in iOS/Android apps.

        private string _screenTitleText;
        /// <summary>
        /// The initial values match the introduction tab's styling in
        /// UpdateHeaderTextAndVisiblilityForCurrentIndex, so the first frame looks right before
        /// that method runs.
        /// </summary>
        private bool _isHeaderVisible = true;
        private bool _hideDivider = true;
        private Color _pageBackgroundColor = _defaultPageBackgroundColor;
        private Color _headerBackgroundColor = _defaultFirstHeaderBackgroundColor;
        private Color _headerTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
        private string _quickSupportTitleText;
        private List<ActionMenuItem> _actionMenuItems;
        /// <summary>
        /// Holds the MvxNotifyTask for the most recent quick support load, so a view can bind to
        /// its running, completed or faulted state.
        /// </summary>
        private MvxNotifyTask _loadingQuickSupportTask;
        public string ScreenTitleText
        {
            get => _screenTitleText;
            set => SetProperty(ref _screenTitleText, value);
        }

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
        /// The setter is private; only OpenQuickSupportCommand replaces the task.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }

        /// <summary>
        /// Each run wraps a fresh ExecuteSupportCommand call in a new MvxNotifyTask and publishes
        /// it through LoadingQuickSupportTask.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(ExecuteSupportCommand));
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand());
        /// <summary>
        /// Every reply button built by CreateReplyButtons gets this command, and the tapped button
        /// itself arrives as the parameter.
        /// </summary>
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);
        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(ExecuteContactCommand);
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

        public DocumentVerificationTabBarViewModel(IDeviceInfoService deviceInfoService,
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
        /// Reports the tab bar's own fixed name, not the name of the tab currently showing.
        /// </summary>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        /// <summary>
        /// The back button goes through the same step logic as a PreviousStep message, plus a back
        /// analytics event.
        /// </summary>
        protected override Task ExecuteBackCommand() => OnBackButtonClicked();

        public override async Task Initialize()
        {
            // The token check inside keeps this from subscribing twice when ViewAppeared
            // subscribes again later.
            await SubscribeToNavigationMessages();

            // The order of these types defines the indices that every CurrentIndex comparison in
            // this class relies on. A new tab also needs a matching entry in LoadTabsAsync,
            // OnPreviousStep, OnNextStep and UpdateHeaderTextAndVisiblilityForCurrentIndex,
            // because UpdateHeaderTextAndVisiblilityForCurrentIndex throws on an index it does not
            // recognise.
            Tabs = ImmutableList.Create
            (
                typeof(DocumentVerificationIntroductionViewModel),
                typeof(DocumentVerificationDocumentTypeSelectionViewModel),
                typeof(DocumentVerificationNearbyCheckViewModel),
                typeof(DocumentVerificationCriteriaViewModel),
                typeof(DocumentVerificationFrontsideExplanationViewModel),
                typeof(DocumentVerificationFrontsideCameraViewModel),
                typeof(DocumentVerificationFrontsideReviewViewModel),
                typeof(DocumentVerificationBacksideExplanationViewModel),
                typeof(DocumentVerificationBacksideCameraViewModel),
                typeof(DocumentVerificationBacksideReviewViewModel)
            );

            // A null or unknown InitialTabType leaves CurrentIndex as it was.
            if (InitialTabType != null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }

            // The menu items capture command instances at this moment, because each command
            // property returns a new object on every read.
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
                new ActionMenuItem()
                {
                Text = ActionMenuCloseText,
                    ClickCommand = CloseCommand
                }
            };
            // Runs after Tabs and ActionMenuItems are set, so base logic sees both already in
            // place.
            await base.Initialize();
        }

        protected override async Task LoadTabsAsync()
        {
            // Starts one navigation per tab in the same order as Tabs, so all ten view models are
            // created concurrently rather than one after another.
            var tasks = new List<Task>()
            {
                NavigationService.Navigate<DocumentVerificationIntroductionViewModel>(),
                NavigationService.Navigate<DocumentVerificationDocumentTypeSelectionViewModel>(),
                NavigationService.Navigate<DocumentVerificationNearbyCheckViewModel>(),
                NavigationService.Navigate<DocumentVerificationCriteriaViewModel>(),
                NavigationService.Navigate<DocumentVerificationFrontsideExplanationViewModel>(),
                NavigationService.Navigate<DocumentVerificationFrontsideCameraViewModel>(),
                NavigationService.Navigate<DocumentVerificationFrontsideReviewViewModel>(),
                NavigationService.Navigate<DocumentVerificationBacksideExplanationViewModel>(),
                NavigationService.Navigate<DocumentVerificationBacksideCameraViewModel>(),
                NavigationService.Navigate<DocumentVerificationBacksideReviewViewModel>()
            };

            // The method does not continue until every tab navigation has finished.
            await Task.WhenAll(tasks);

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                await Task.Delay(100); // Getting weird behavior when afterwards inserting subview
            }

            // Set only after all tabs exist and, on Android, after the short delay.
            TabsLoaded = true;

            // The header is restyled after the initial tab is shown, so it matches whatever
            // CurrentIndex ended up as, including an InitialTabType choice.
            await ShowInitialTab();
            await UpdateHeaderTextAndVisiblilityForCurrentIndex();
        }

        /// <summary>
        /// This is async void, so the caller does not wait for the close, and an exception thrown
        /// by Close is not returned to it.
        /// </summary>
        protected override async void OnCloseParent(SubViewCloseParentMessage message)
        {
            base.OnCloseParent(message);

            await NavigationService.Close(this);
        }

        /// <summary>
        /// The keys come from nameof, so they match the ones ReloadFromBundle reads; the static
        /// photo and requirement fields and the chosen document type from
        /// OnlineOnboardingOverviewViewModel are stored here with the header styling.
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
            SaveStateToBundle(bundle, nameof(BacksidePhotoFilePath), BacksidePhotoFilePath);
            SaveStateToBundle(bundle, nameof(FileRequirements), FileRequirements);
            SaveStateToBundle(bundle, nameof(FrontsideDocumentPhotoHorizontal), FrontsideDocumentPhotoHorizontal);
            SaveStateToBundle(bundle, nameof(BacksideDocumentPhotoHorizontal), BacksideDocumentPhotoHorizontal);
            SaveStateToBundle(bundle, nameof(OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType), OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType);
        }

        /// <summary>
        /// Reads the same keys that SaveStateToBundle writes and passes each current value
        /// alongside its key. Static fields are assigned directly, so the restored values reach
        /// every reader of them.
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
            BacksidePhotoFilePath = ReloadFromBundle(state, nameof(BacksidePhotoFilePath), BacksidePhotoFilePath);
            FileRequirements = ReloadFromBundle(state, nameof(FileRequirements), FileRequirements);
            FrontsideDocumentPhotoHorizontal = ReloadFromBundle(state, nameof(FrontsideDocumentPhotoHorizontal), FrontsideDocumentPhotoHorizontal);
            BacksideDocumentPhotoHorizontal = ReloadFromBundle(state, nameof(BacksideDocumentPhotoHorizontal), BacksideDocumentPhotoHorizontal);
            OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType = ReloadFromBundle(state, nameof(OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType), OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType);
        }

        /// <summary>
        /// Pairs with ViewDisappeared: on every appearance the active flag is set again and both
        /// subscriptions are restored.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            _viewModelIsActive = true;
            // Already subscribed after Initialize, so this call does real work only after
            // ViewDisappeared or a trip to the background removed the subscription.
            await SubscribeToNavigationMessages();
            await SubscribeToAppForegroundMessages();
        }

        /// <summary>
        /// Both subscriptions are removed here, so tab navigation messages sent while the view is
        /// hidden are ignored.
        /// </summary>
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            UnsubscribeFromMessages();
        }
        /// <summary>
        /// Any NavigationType not listed falls through the switch and does nothing. NextStep passes
        /// the sender's type rather than CurrentIndex, so the next tab is chosen by who sent the
        /// message.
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

                case OnlineOnboardingTabNavigationType.BackToHome:
                    await BackToHome();
                    break;

                case OnlineOnboardingTabNavigationType.Contact:
                    await ExecuteContactCommand();
                    break;
            }
        }

        /// <summary>
        /// The returned tasks are already complete, so not awaiting them loses nothing. While
        /// active the navigation subscription is restored; otherwise it is removed again.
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
        /// Only the navigation subscription is removed. The foreground and background subscriptions
        /// stay, so OnAppWentToForeground can still run on return.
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
        /// Example: with FileRequirements holding only a Front entry, Front returns true and Back
        /// returns false. Selfie is true even when FileRequirements is null. The search stops at
        /// the first matching entry, so duplicates change nothing.
        /// </summary>
        public static bool IsNeeded(IdentificationFileType identificationFileType)
        {
            if (identificationFileType == IdentificationFileType.Selfie)
            {
                return true;
            }
            else
            {
                if (FileRequirements == null)
                {
                    return false;
                }
                else
                {
                    foreach (var entry in FileRequirements)
                    {
                        if (entry.IdentificationFileType == identificationFileType)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Chooses the earlier tab from CurrentIndex; an index matching no tab throws
        /// InvalidOperationException.
        /// </summary>
        public async Task OnPreviousStep()
        {
            // Going back from the first tab leaves the whole flow through OnFinish, which returns
            // before any header update.
            if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationIntroductionViewModel)))
            {
                await OnFinish();
                return;
            }
            if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationDocumentTypeSelectionViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationIntroductionViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationNearbyCheckViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationDocumentTypeSelectionViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationCriteriaViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationNearbyCheckViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideExplanationViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationCriteriaViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideCameraViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationFrontsideExplanationViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideReviewViewModel)))
            {
                // Back from a review skips the camera tab and lands on the matching explanation
                // tab; backside review below does the same.
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationFrontsideExplanationViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel)))
            {
                // This step was skipped in the previous iteration. We need to find the previous step. We can't go back to the CriteriaViewModel, because that will erase stuff that has already been filled out.
                if (IsNeeded(IdentificationFileType.Front))
                {
                    // Example: FileRequirements holds Front and Back, so back from backside
                    // explanation goes to frontside review. With only Back, the frontside steps
                    // were never shown, and the next line returns to criteria.
                    CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationFrontsideReviewViewModel));
                }
                else
                {
                    CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationCriteriaViewModel));
                }
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideCameraViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel));
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideReviewViewModel)))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel));
            }
            else
            {
                throw new InvalidOperationException();
            }

            // Only reached after a step within the flow; the leave-the-flow branch above returns
            // first.
            await UpdateHeaderTextAndVisiblilityForCurrentIndex();
        }

        /// <summary>
        /// Picks the tab after the sender's type. A type that is not one of the ten tab view models
        /// throws InvalidOperationException.
        /// </summary>
        public async Task OnNextStep(Type currentViewModelType)
        {
            if (currentViewModelType == typeof(DocumentVerificationIntroductionViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationDocumentTypeSelectionViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationDocumentTypeSelectionViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationNearbyCheckViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationNearbyCheckViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationCriteriaViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationCriteriaViewModel))
            {
                // Example: FileRequirements is null or holds only Back, so IsNeeded(Front) is
                // false and criteria jumps straight to backside explanation.
                if (IsNeeded(IdentificationFileType.Front))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationFrontsideExplanationViewModel));
                }
                else
                {
                    CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel));
                }
            }
            else if (currentViewModelType == typeof(DocumentVerificationFrontsideExplanationViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationFrontsideCameraViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationFrontsideCameraViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationFrontsideReviewViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationFrontsideReviewViewModel))
            {
                // With only Front required, frontside review is the last step and the flow
                // finishes here.
                if (IsNeeded(IdentificationFileType.Back))
                {
                    // The CriteriaViewModel can't go next to the BackSideExplanationViewModel, but only to the FrontsideExplanationViewModel. Therefore this check.
                    CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel));
                }
                else
                {
                    // Our back-end will call us to announce that we are finished.
                    await OnFinish();
                    // Returns before the header update, because OnFinish has already closed this
                    // view model.
                    return;
                }
            }
            else if (currentViewModelType == typeof(DocumentVerificationBacksideExplanationViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationBacksideCameraViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationBacksideCameraViewModel))
            {
                CurrentIndex = Tabs.IndexOf(typeof(DocumentVerificationBacksideReviewViewModel));
            }
            else if (currentViewModelType == typeof(DocumentVerificationBacksideReviewViewModel))
            {
                // Our back-end will call us to announce that we are finished.
                await OnFinish();
                // The backside review is always the last possible step, so moving on from it
                // always finishes the flow.
                return;
            }
            else
            {
                throw new InvalidOperationException();
            }

            await UpdateHeaderTextAndVisiblilityForCurrentIndex();
        }

        /// <summary>
        /// Example: on the frontside camera tab the divider is hidden and page and header take the
        /// camera colours, while the review tab goes back to ColorSets.Background with the shared
        /// header defaults. Every branch sets all five properties, so no styling is carried over
        /// from the previous tab.
        /// </summary>
        private Task UpdateHeaderTextAndVisiblilityForCurrentIndex()
        {
            // Nothing in this method sets the title again, so every tab change leaves
            // ScreenTitleText empty.
            ScreenTitleText = String.Empty; // By default, we assume the header isn't visible, so we clear the title text.

            // Only the introduction tab uses the first-header colour set; every other tab except
            // the two camera tabs uses the shared header defaults.
            if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationIntroductionViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = true;
                PageBackgroundColor = _defaultPageBackgroundColor;
                HeaderBackgroundColor = _defaultFirstHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultFirstHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationDocumentTypeSelectionViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationNearbyCheckViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationCriteriaViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideExplanationViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideCameraViewModel)))
            {
                // The two camera tabs are the only steps after the introduction that hide the
                // divider, and they use their own colour set built inline.
                IsHeaderVisible = true;
                HideDivider = true;
                PageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
                HeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
                HeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideReviewViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideCameraViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = true;
                PageBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
                HeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
                HeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
            }
            else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideReviewViewModel)))
            {
                IsHeaderVisible = true;
                HideDivider = false;
                PageBackgroundColor = ColorSets.Background;
                HeaderBackgroundColor = _defaultOtherHeaderBackgroundColor;
                HeaderTextAndButtonTintColor = _defaultOtherHeaderTextAndButtonTintColor;
            }
            else
            {
                // Reached when CurrentIndex matches no tab, for example -1.
                throw new InvalidOperationException();
            }

            // The work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The close menu item logs a cancel event and then asks for confirmation instead of
        /// closing at once.
        /// </summary>
        private Task ExecuteCloseCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel);
            return OnFinishWithWarning();
        }

        /// <summary>
        /// The positive button leads to OnFinishConfirmed and then OnFinish. The negative button
        /// leads to OnFinishCancelled, which does nothing and leaves the flow open.
        /// </summary>
        public async Task OnFinishWithWarning()
        {
            await _dialogService.ShowDoubleButtonDialog
            (new DialogSettings()
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_dialog_close_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_close_body, TextType.Title),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_close_confirm, TextType.Title),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_close_cancel, TextType.Title)
            },
            OnFinishConfirmed,
            OnFinishCancelled);
        }

        /// <summary>
        /// The isChecked value from the dialog is ignored by both callbacks.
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
        /// Unsubscribes before closing, so no tab message can trigger step logic on a view model
        /// that is being closed.
        /// </summary>
        public async Task OnFinish()
        {
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Removes the same subscriptions as OnFinish but navigates to HomeSubViewModel instead of
        /// closing this view model.
        /// </summary>
        private async Task BackToHome()
        {
            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
            // This view model is not closed here.
            await NavigationService.Navigate<HomeSubViewModel>();
        }

        /// <summary>
        /// Called from Initialize, ViewAppeared and OnAppWentToForeground; the null check keeps it
        /// to at most one live subscription.
        /// </summary>
        private Task SubscribeToNavigationMessages()
        {
            if (_tokenNavigation == null)
            {
                _tokenNavigation = _mvxMessenger.Subscribe<OnlineOnboardingTabNavigationMessage>(OnTabsNavigationMessageReceived);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clearing the token after unsubscribing lets a later subscribe call go through, and makes
        /// repeated unsubscribe calls harmless.
        /// </summary>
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
        /// The foreground and background tokens are managed together here and in
        /// UnsubscribeFromAppForegroundMessages.
        /// </summary>
        private Task SubscribeToAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken == null)
            {
                // If _mvxMessenger is null, the null-conditional leaves the token null, so the
                // next call tries again.
                _appToForegroundSubscriptionToken = _mvxMessenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
            }

            if (_appToBackgroundSubscriptionToken == null)
            {
                _appToBackgroundSubscriptionToken = _mvxMessenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called from OnFinish, BackToHome and UnsubscribeFromMessages; after it runs,
        /// OnAppWentToForeground can no longer restore the navigation subscription.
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
        /// Used both by the contact menu item and by a Contact navigation message from a tab.
        /// </summary>
        private async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact);

            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
        }

        /// <summary>
        /// Present only so CloseQuickSupportCommand has something to run; it completes at once.
        /// </summary>
        private Task ExecuteCloseQuickSupportCommand()
        {
            // SupportView specific, NOP.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Null or empty replies give an empty list. Each button keeps the reply's FlowId, which is
        /// later used to find the full reply in _userReplies.
        /// </summary>
        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            List<SupportUserReplyButton> buttons = new List<SupportUserReplyButton>();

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

        /// <summary>
        /// The support service is given the Onboarding_ID shortcut type and reports back through
        /// the success or failure callback below.
        /// </summary>
        private async Task ExecuteSupportCommand()
        {
            await _supportService.GetShortcutStepAsync(
                Model.Support.Enums.SupportShortcutType.Onboarding_ID,
                GetSupportShortcutStepSuccess,
                GetSupportShortcutStepFailure
            );
        }

        /// <summary>
        /// Passes the status and the service method's name to the shared error handler.
        /// </summary>
        private async Task GetSupportShortcutStepFailure(Services.ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(ISupportService.GetShortcutStepAsync));
        }

        /// <summary>
        /// Depends on GetSupportShortcutStepSuccess having filled _userReplies. If several replies
        /// share a FlowId, the first one is used.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            // Raised before the lookup and navigation, so listeners hear of it even when the
            // navigation that follows does not finish.
            WillNavigateToSupportView?.Invoke(this, null);
            SupportUserReply reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object> { { AnalyticsEvents.parameter_link_title, reply.ActionText } });

            // The whole reply is serialised to JSON and passed as a string parameter to
            // SupportViewModel.
            string navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Logs the menu tap, then shows ActionMenuItems at CoordinatesAndSizeTriggeringView; the
        /// service call is not awaited.
        /// </summary>
        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu);
            _actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, ActionMenuItems);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the current index to the static analytics name of the matching tab view model. An
        /// index that matches none of the listed tabs gives null rather than an empty string.
        /// </summary>
        private string _currentAnalyticsComponentName
        {
            get
            {
                string componentName = string.Empty;
                if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationIntroductionViewModel)))
                {
                    componentName = DocumentVerificationIntroductionViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationDocumentTypeSelectionViewModel)))
                {
                    componentName = DocumentVerificationDocumentTypeSelectionViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationNearbyCheckViewModel)))
                {
                    componentName = DocumentVerificationNearbyCheckViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideExplanationViewModel)))
                {
                    componentName = DocumentVerificationFrontsideExplanationViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideCameraViewModel)))
                {
                    componentName = DocumentVerificationFrontsideCameraViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationFrontsideReviewViewModel)))
                {
                    componentName = DocumentVerificationFrontsideReviewViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideExplanationViewModel)))
                {
                    componentName = DocumentVerificationBacksideExplanationViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideCameraViewModel)))
                {
                    componentName = DocumentVerificationBacksideCameraViewModel.AnalyticsComponentName;
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(DocumentVerificationBacksideReviewViewModel)))
                {
                    componentName = DocumentVerificationBacksideReviewViewModel.AnalyticsComponentName;
                }
                else
                {
                    return null; // This edge case is for passing intro page without swipe gesture
                }

                return componentName;
            }
        }

        /// <summary>
        /// Public so platform code can call it directly. Clearing _viewModelIsActive first stops a
        /// later foreground message from subscribing again.
        /// </summary>
        public async void UnsubscribeFromMessages()
        {
            _viewModelIsActive = false;

            await UnsubscribeFromNavigationMessages();
            await UnsubscribeFromAppForegroundMessages();
        }

        /// <summary>
        /// A null result clears the title and replies, and the event still fires, with an empty
        /// button list.
        /// </summary>
        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            QuickSupportTitleText = result?.MessageText;
            // Stored so HandleSupportUserReplyButtonClickCommand can later find a full reply from
            // a button's FlowId.
            _userReplies = result?.UserReplies;

            List<SupportUserReplyButton> buttons = CreateReplyButtons(_userReplies);

            OnOpenQuickSupportCommandSuccess?.Invoke(this, buttons);
            return Task.CompletedTask;
        }
    }
}
