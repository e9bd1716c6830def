/*
 * Hosts the finance tab bar with payments, payslips and annual statements tabs, and drives the
 * main screen's title, help button and divider through messenger messages. Initialize checks the
 * user's roles for external payroll, which sets HasExternalPayroll and hides the divider; the
 * payroll button opens a fetched URL in the browser. LoadTabsAsync opens the three tab view models
 * and then shows the initial tab chosen in Prepare. The help button loads a quick support step and
 * turns its replies into buttons. A tapped button navigates to the support screen with that reply
 * as JSON.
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
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Common.Utils.ExternalNavigation;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using NavigationType = MeltaVo.Core.Code.Common.Utils.ExternalNavigation.NavigationType;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.Finances.FinancesTabBar
{
    public class FinancesTabBarSubViewModel : BaseTabBarViewModel, IMvxViewModel<FinancesTabsNavigationParameter>
    {
        public static string AnalyticsComponentName = ScreenAnalytics.TabbarFinances;

        private readonly ISupportService _supportService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IUserService _userService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Kept from the last quick support result so that a tapped button can be matched back to
        /// its reply by FlowId.
        /// </summary>
        private List<SupportUserReply> _userReplies;
        private MvxNotifyTask _loadingQuickSupportTask;
        private string _quickSupportTitleText;
        private bool _hasExternalPayroll;
        private bool _shouldNavigateToInitialTab = false;

        private string _headerTitle => TextService.Format(Messages.Messages.finance_title_message, TextType.Title);

        public string PaymentsTabTitle => TextService.Format(Messages.Messages.finance_tabbar_payments_tabtitle, TextType.Title);
        public string PayslipsTabTitle => TextService.Format(Messages.Messages.finance_tabbar_payslips_tabtitle, TextType.Title);
        public string AnnualStatementsTabTitle => TextService.Format(Messages.Messages.finance_tabbar_annualstatements_tabtitle, TextType.Title);
        /// <summary>
        /// Holds the running quick support load so the view can bind to its progress and outcome.
        /// </summary>
        public MvxNotifyTask LoadingQuickSupportTask { get => _loadingQuickSupportTask; private set => SetProperty(ref _loadingQuickSupportTask, value); }
        public string QuickSupportTitleText
        {
            get => _quickSupportTitleText;
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }
        /// <summary>
        /// The divider is shown only when external payroll is off, so each set also tells the main
        /// view model to hide or show it.
        /// </summary>
        public bool HasExternalPayroll
        {
            get => _hasExternalPayroll;
            set
            {
                _hasExternalPayroll = value;
                _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, !value));
                RaisePropertyChanged(() => HasExternalPayroll);
            }
        }

        public string ExternalPayrollTitle => TextService.Format(Messages.Messages.finance_externalpayroll_title, TextType.Title);
        public string ExternalPayrollDescription => TextService.Format(Messages.Messages.finance_externalpayroll_description, TextType.Body);
        public string ExternalPayrollButtonText => TextService.Format(Messages.Messages.finance_externalpayroll_button, TextType.Action);

        public Color PayrollContainerBackgroundColor => new OpcoOverrideColor(MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandSenary, MileFen.Core.Resources.OpcoColors.RalrenorColors.BrandPrimary2, MileFen.Core.Resources.Utils.ColorUtils.UndefinedColor);
        public Color PayrollTitleTextColor => ColorSets.TitleText;
        public Color PayrollDescriptionTextColor => ColorSets.BodyText;

        public IMvxAsyncCommand ExternalPayrollButtonClicked => new MvxAsyncCommand(ExecuteExternalPayrollButtonClickedCommand);
        /// <summary>
        /// Wraps each load in an MvxNotifyTask that is stored in LoadingQuickSupportTask before it
        /// runs.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(HandleOpenQuickSupportCommand));
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(ExecuteCloseQuickSupportCommand);
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        /// <summary>
        /// Raised with the reply buttons once a support step arrives, after QuickSupportTitleText
        /// is set.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
        /// <summary>
        /// Raised before the reply lookup and navigation, with no event data.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        public FinancesTabBarSubViewModel(ISupportService supportService, IServiceErrorHandlingService serviceErrorHandlingService,
            IUserService userService, IMvxMessenger messenger)
        {
            _supportService = supportService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _userService = userService;
            _messenger = messenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();
            await CheckExternalPayrollAsync();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Republished on each appearance so the main view's divider matches HasExternalPayroll
            // whenever this screen comes back into view.
            _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, !HasExternalPayroll));
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Runs only once TabsLoaded is true. Clearing the flag first means ShowInitialTab
            // starts at most once per request, on a background task that is not awaited.
            if (_shouldNavigateToInitialTab && TabsLoaded)
            {
                _shouldNavigateToInitialTab = false;
                Task.Run(ShowInitialTab);
            }

            // These messages give the shared main view a help icon wired to
            // OpenQuickSupportCommand, plus the finance title, while this screen is shown.
            _messenger?.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_help"));
            _messenger?.Publish(new MainViewModelChangeSecondRightImageButtonClickCommand(this, OpenQuickSupportCommand));
            _messenger?.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        protected override async Task LoadTabsAsync()
        {
            // All three navigations start at once. The Tabs list is set in the same order,
            // payments first, while they are still in flight.
            var tasks = new List<Task>
            {
                NavigationService.Navigate<PaymentsSubViewModel>(),
                NavigationService.Navigate<PayslipsSubViewModel>(),
                NavigationService.Navigate<AnnualStatementsSubViewModel>()
            };

            Tabs = ImmutableList
                .Create(
                    typeof(PaymentsSubViewModel),
                    typeof(PayslipsSubViewModel),
                    typeof(AnnualStatementsSubViewModel));

            await Task.WhenAll(tasks);
            // A short 100 ms pause after every tab finishes navigating, before TabsLoaded is set
            // and the initial tab is shown.
            await Task.Delay(100);
            TabsLoaded = true;

            await ShowInitialTab();
        }

        public void Prepare(FinancesTabsNavigationParameter parameter)
        {
            // Without a parameter or a tab type, InitialTabType keeps the base class value.
            if (parameter != null && parameter.Type != null)
            {
                InitialTabType = parameter.Type;
            }
        }

        private async Task HandleOpenQuickSupportCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_timesheet_question_overview);
            // The service reports through one of the two callbacks rather than through a return
            // value.
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Finances, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            // A null result leaves both the title and the reply list null, which then yields an
            // empty button list.
            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;
            List<SupportUserReplyButton> replyButtons = CreateReplyButtons(_userReplies);

            OnOpenQuickSupportCommandSuccess?.Invoke(this, replyButtons);

            return Task.CompletedTask;
        }

        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(ISupportService.GetShortcutStepAsync));
        }

        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var replyButtons = new List<SupportUserReplyButton>();

            // A null or empty list produces no buttons. Each reply becomes one button carrying its
            // text and FlowId, and all buttons share SupportUserReplyButtonCommand.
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

        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);
            // The reply is looked up by FlowId in the list saved by the last successful support
            // load.
            SupportUserReply reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_finances_question,
                new Dictionary<string, object> { { AnalyticsEvents.parameter_link_title, reply.ActionText } });

            // SupportViewModel takes a string, so the whole reply is serialized to JSON with the
            // MvvmCross converter.
            var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        private Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }

        private async Task CheckExternalPayrollAsync()
        {
            // Only ever sets HasExternalPayroll to true. Null roles, or roles without
            // ExternalPayroll, leave it at its default of false.
            var userRoles = await _userService.GetCurrentUserRolesAsync();
            if (userRoles != null)
            {
                bool hasExternalPayroll = userRoles.Contains(UserRole.ExternalPayroll);

                if (hasExternalPayroll)
                {
                    HasExternalPayroll = true;
                }
            }
        }

        private async Task ExecuteExternalPayrollButtonClickedCommand()
        {
            // The URL arrives through the success callback, and service errors arrive through the
            // failure callback.
            await ExternalNavigationUtils.GetExternalUrlAsync(NavigationType.ExternalPayroll, GetExternalUrlSuccessAsync, GetExternalUrlFailureAsync);
        }

        private async Task GetExternalUrlSuccessAsync(string externalPayrollUrl)
        {
            // An empty URL and a browser that fails to open both end in the same general error
            // toast.
            if (!string.IsNullOrEmpty(externalPayrollUrl))
            {
                var success = await MeltaVo.Core.Code.Common.Utils.BrowserUtils.OpenAsync(externalPayrollUrl, ExternalPayrollButtonText);

                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(GetExternalUrlSuccessAsync));
                }
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(GetExternalUrlSuccessAsync));
            }
        }

        private async Task GetExternalUrlFailureAsync(ServiceStatus serviceStatus)
        {
            // Passes the failing call's name along with the status to the shared error handler.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(ExternalNavigationUtils.GetExternalUrlAsync));
        }
    }
}
