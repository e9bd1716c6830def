/*
 * Hosts the two Go tab view models inside the main screen and drives the pending-onboarding bottom
 * sheet. LoadTabsAsync navigates to both tabs and then shows the initial tab, which comes from the
 * navigation parameter when one is given. Onboarding state arrives through a messenger
 * subscription taken when the view is created and released only when the view finishes; each
 * message sets two flags the view binds to. Tapping the sheet asks the onboarding service for the
 * command that opens the right onboarding screen and runs it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Go.Messages;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;

namespace MeltaVo.Core.Code.Go.GoTabBar
{
    using AnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;
    /// <summary>
    /// Hosts the Go tabs (0 job overview, 1 my jobs) in the main screen and shows the pending
    /// onboarding bottom sheets that the tabs report through OnboardingRequestStatusMessage.
    /// </summary>
    public class GoTabBarSubViewModel : BaseTabBarViewModel, IMvxViewModel<GoTabsNavigationParameter>
    {
        private readonly IMvxMessenger _messenger;
        private readonly IOnboardingService _onboardingService;
        private MvxSubscriptionToken _onboardingStatusToken;
        private MvxNotifyTask _loaderTaskContinueOnboarding;
        /// <summary>
        /// Requested means the request was sent but onboarding has not started; in progress covers
        /// the InProgress and Started request types, as the tabs publish them.
        /// </summary>
        private bool _isOnboardingRequested;
        private bool _isOnboardingInProgress;

        public static string AnalyticsComponentName => ScreenAnalytics.TabbarGoJob;

        public GoTabBarSubViewModel(IMvxMessenger messenger, IOnboardingService onboardingService)
        {
            _messenger = messenger;
            _onboardingService = onboardingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private string _headerTitle => TextService.Format(Core.Messages.Messages.gojob_title_message, TextType.Title);

        public string OverviewTabButtonText => TextService.Format(Core.Messages.Messages.go_joboverview_title, TextType.Title);
        public string MyJobsTabButtonText => TextService.Format(Core.Messages.Messages.go_myjobs_title, TextType.Title);

        public string PendingOnboardingNotStartedText => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_pendingOnboardingRequest_body, TextType.Body);
        public string PendingOnboardingOngoingext => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_pendingOnboarding_body, TextType.Body);
        public string PendingOnboardingOngoingButtonText => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_continueOnboarding_action, TextType.Action);

        public string PendingOnboardingStartedImageResource => "basic_info";
        public string PendingOnboardingNotStartedImageResource => "bottom_sheet_go_logo";
        public Color PendingOnboardingListItemImageColor => ColorSets.BrandColor;
        public Color PendingOnboardingListItemTextColor => ColorSets.BodyText;

        public bool IsOnboardingRequested
        {
            get => _isOnboardingRequested;
            set => SetProperty(ref _isOnboardingRequested, value);
        }

        public bool IsOnboardingInProgress
        {
            get => _isOnboardingInProgress;
            set => SetProperty(ref _isOnboardingInProgress, value);
        }

        public MvxNotifyTask LoaderTaskContinueOnboarding
        {
            get => _loaderTaskContinueOnboarding;
            set => SetProperty(ref _loaderTaskContinueOnboarding, value);
        }

        public IMvxAsyncCommand PendingOnboardingCommand => new MvxAsyncCommand(ExecutePendingOnboardingCommandAsync);

        /// <summary>
        /// A null parameter or a null Type keeps the tab bar's default initial tab.
        /// </summary>
        public void Prepare(GoTabsNavigationParameter parameter)
        {
            if (parameter != null && parameter.Type != null)
            {
                InitialTabType = parameter.Type;
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            // ??= keeps a single subscription when the view is created again after a ViewDestroy
            // with viewFinishing false, which does not release the token.
            _onboardingStatusToken ??= _messenger?.Subscribe<OnboardingRequestStatusMessage>(OnOnboardingRequestStatus);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Published on each appearance, not only the first, so the main screen's divider and
            // title are set again whenever the Go tabs come back into view.
            _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
            _messenger?.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only a finishing destroy releases the subscription; a non-finishing one keeps it,
            // and ViewCreated then reuses the existing token.
            if (viewFinishing && _onboardingStatusToken != null)
            {
                _messenger?.Unsubscribe<OnboardingRequestStatusMessage>(_onboardingStatusToken);
                _onboardingStatusToken.Dispose();
                _onboardingStatusToken = null;
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override async Task LoadTabsAsync()
        {
            // Both navigations are started before either is awaited, so the two tab view models
            // load in parallel. The order in Tabs fixes index 0 as job overview and index 1 as my
            // jobs.
            var tasks = new List<Task>
            {
                NavigationService.Navigate<GoJobOverviewSubViewModel>(),
                NavigationService.Navigate<GoMyJobsSubViewModel>()
            };

            Tabs = ImmutableList.Create(typeof(GoJobOverviewSubViewModel), typeof(GoMyJobsSubViewModel));

            await Task.WhenAll(tasks);
            // Gives the UI thread a moment to add the tab fragments before the first one is shown.
            await Task.Delay(100);
            TabsLoaded = true;

            await ShowInitialTab();
        }

        private void OnOnboardingRequestStatus(OnboardingRequestStatusMessage message)
        {
            // Both flags are overwritten by each message, so the latest loaded tab result wins;
            // only the requested and in-progress values of the message are read here.
            IsOnboardingRequested = message.IsOnboardingRequested;
            IsOnboardingInProgress = message.IsOnboardingInProgress;
        }

        /// <summary>
        /// Same flow as the job detail: the onboarding service decides which onboarding screen
        /// opens; without a command a general error toast is shown.
        /// </summary>
        private async Task ExecutePendingOnboardingCommandAsync()
        {
            // Captured by the lambda below and read after the loader task completes; it stays null
            // when the service returns no command.
            IMvxAsyncCommand navigationCommand = null;

            LoaderTaskContinueOnboarding = MvxNotifyTask.Create(async () =>
            {
                var navigationType = await _onboardingService.GetNavigationTypeFromCache();
                // Not started and preboarding both count as preboarding for the analytics screen
                // name; every other navigation type is reported as the online onboarding overview.
                var isPreboarding = navigationType == OnboardingNavigationType.NotStarted || navigationType == OnboardingNavigationType.Preboarding;
                // The analytics link title follows the sheet text being shown: the ongoing text
                // when onboarding is in progress, otherwise the not-started text.
                navigationCommand = await _onboardingService.GetOnboardingRequestAsync(AnalyticsEvents.event_tap_text_deeplink,
                    new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_link_title, IsOnboardingInProgress ? PendingOnboardingOngoingext : PendingOnboardingNotStartedText },
                        { AnalyticsEvents.parameter_link_screen, isPreboarding ? PreboardingIntroductionViewModel.AnalyticsComponentName : OnlineOnboardingOverviewViewModel.AnalyticsComponentName }
                    });
            });

            await LoaderTaskContinueOnboarding.Task;

            // The command runs after the loader task has finished, so the loader is no longer
            // active when the onboarding screen opens.
            if (navigationCommand != null)
            {
                await navigationCommand.ExecuteAsync();
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecutePendingOnboardingCommandAsync));
            }
        }
    }
}
