/*
 * Gives each inbox message its tap action, chosen by message type and the user's roles.
 * AddActionToInboxMessage is the entry point and runs four helpers in turn: Iplan, Go, onboarding
 * and employee. Most actions are navigation commands built by NavigationCommandUtils. Each one
 * carries the same tap-deeplink analytics event, with the message's NavigateText as link title and
 * the target screen's component name as link screen. Data such as request numbers, shift ids,
 * start dates, URLs and phone numbers is read from the message's Parameters dictionary. Go
 * callback-request messages get a command that opens a browser or the dialler instead of
 * navigating.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Inbox.InboxDetail;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Schedule.ScheduleDetail;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Inbox.Common.InboxService
{
    using AnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;
    public static class InboxMessageActionHelper
    {
        /// <summary>
        /// Static cache for the onboarding service, shared by every caller of this class. It stays
        /// null until OnboardingService() first runs, and within this class that happens only for
        /// onboarding message types.
        /// </summary>
        private static IOnboardingService _onboardingService;

        /// <summary>
        /// Resolved on the first call and cached for all later calls.
        /// </summary>
        public static IOnboardingService OnboardingService()
        {
            if (_onboardingService == null)
            {
                _onboardingService = DependencyUtils.Resolve<IOnboardingService>();
            }
            return _onboardingService;
        }

        /// <summary>
        /// Runs the role-specific helpers in a fixed order. Each helper overwrites NavigateAction
        /// when its switch matches, so for a type handled twice the later helper wins. NavigateText
        /// must already be set, because it is copied into the analytics parameters now. userRoles
        /// must not be null, because the helpers call Contains on it.
        /// </summary>
        public static async Task AddActionToInboxMessage(InboxMessage inboxMessage, List<UserRole> userRoles)
        {
            // A null message returns before any helper runs, so userRoles is not touched in that
            // case.
            if (inboxMessage == null)
            {
                return;
            }
            // Iplan runs first, so any later helper that matches the same message type replaces
            // the command set here.
            AddActionToIplanInboxMessage(inboxMessage, userRoles);
            AddActionToGoInboxMessage(inboxMessage, userRoles);
            // Onboarding actions are attached whatever the user's roles, and the service is
            // awaited to build the command.
            await AddActionToOnboardingInboxMessage(inboxMessage);
            // The employee helper runs last, so its PaymentMessage command overrides any earlier
            // one for that type.
            AddActionToEmployeeInboxMessage(inboxMessage, userRoles);
        }

        private static void AddActionToEmployeeInboxMessage(InboxMessage inboxMessage, List<UserRole> userRoles)
        {
            // Without the Employee role, no employee-specific action is attached.
            if (!userRoles.Contains(UserRole.Employee))
            {
                return;
            }
            switch (inboxMessage.MessageType)
            {
                case InboxMessageType.PaymentMessage:
                    // Opens the finances tab bar with the payments tab selected, using the tab
                    // type carried in FinancesTabsNavigationParameter.
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<FinancesTabsNavigationParameter>(typeof(FinancesTabBarSubViewModel), new FinancesTabsNavigationParameter { Type = typeof(PaymentsSubViewModel) }, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = PaymentsSubViewModel.AnalyticsComponentName });
                    break;
            }
        }

        private static async Task AddActionToOnboardingInboxMessage(InboxMessage inboxMessage)
        {
            // There are eleven onboarding message types, and the service builds the command for
            // each from the type alone. For any other type this method leaves NavigateAction
            // untouched.
            switch (inboxMessage.MessageType)
            {
                case InboxMessageType.OnboardingStart:
                case InboxMessageType.OnboardingReminder:
                case InboxMessageType.OnboardingInvalidID:
                case InboxMessageType.OnboardingValidID:
                case InboxMessageType.OnboardingSigningExpired:
                case InboxMessageType.OnboardingFinalizeDelay:
                case InboxMessageType.OnboardingMatchingInvalid:
                case InboxMessageType.OnboardingFinished:
                case InboxMessageType.OnboardingExpired:
                case InboxMessageType.OnboardingRevoked:
                case InboxMessageType.OnboardingFailed:
                    // Whatever command the service returns replaces NavigateAction, even when an
                    // earlier helper had already set one.
                    inboxMessage.NavigateAction = await OnboardingService().GetNavigateActionAsync(inboxMessage.MessageType, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = OnlineOnboardingOverviewViewModel.AnalyticsComponentName });
                    break;
            }
        }

        /// <summary>
        /// For example, a user without the Go role still passes this check for
        /// GoRegistrationCallbackRequestPhone and reaches the phone case below. For GoJobsAvailable
        /// the same user returns here with no action.
        /// </summary>
        private static void AddActionToGoInboxMessage(InboxMessage inboxMessage, List<UserRole> userRoles)
        {
            // Callback-request messages get an action even without the Go role. Every other Go
            // type needs that role.
            if (!userRoles.Contains(UserRole.Go) && inboxMessage.MessageType != InboxMessageType.GoRegistrationCallbackRequest && inboxMessage.MessageType != InboxMessageType.GoRegistrationCallbackRequestPhone)
            {
                return;
            }
            switch (inboxMessage.MessageType)
            {
                case InboxMessageType.GoJobsAvailable:
                    // Opens the Go tab bar with no navigation parameter. This is the same command
                    // that SetNavigateToGoJobsAction builds.
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<GoTabBarSubViewModel>(AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = GoJobOverviewSubViewModel.AnalyticsComponentName });
                    break;
                case InboxMessageType.GoLastMinuteJobAvailable:
                    string requestNumber = string.Empty;
                    // TryGetValue assigns null when the key is missing. The initial empty string
                    // is then replaced, and the detail page receives a null request number.
                    inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterRequestNumber, out requestNumber);
                    // The detail page is opened with GoJobType.JobOverview, while the approved and
                    // rejected cases below use GoJobType.MyJobs.
                    GoDetailNavigationParameter goDetailNavigationParameterForLastMinute = new GoDetailNavigationParameter { RequestNumber = requestNumber, GoJobType = GoJobType.JobOverview };
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<GoDetailNavigationParameter>(typeof(GoDetailViewModel), goDetailNavigationParameterForLastMinute, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = GoDetailViewModel.AnalyticsComponentName });
                    break;
                case InboxMessageType.GoJobRequestApproved:
                case InboxMessageType.GoJobRequestRejected:
                case InboxMessageType.GoJobRequestRejectedByUser:
                    // This reuses the requestNumber variable declared in the previous case
                    // section, because switch sections share one scope.
                    bool shouldNavigateToSpecificGoJobRequest = inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterRequestNumber, out requestNumber);
                    // Without a request number the action falls back to the My Jobs tab, not a
                    // specific job.
                    if (shouldNavigateToSpecificGoJobRequest)
                    {
                        // This branch runs only when the request number key exists. In that case
                        // requestNumber holds the stored string, which may still be empty.
                        GoDetailNavigationParameter goDetailNavigationParameter = new GoDetailNavigationParameter { RequestNumber = requestNumber, GoJobType = GoJobType.MyJobs };
                        inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<GoDetailNavigationParameter>(typeof(GoDetailViewModel), goDetailNavigationParameter, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = GoDetailViewModel.AnalyticsComponentName });
                    }
                    else
                    {
                        // The Go tab bar opens with its My Jobs tab selected through the Type
                        // field of GoTabsNavigationParameter.
                        inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<GoTabsNavigationParameter>(typeof(GoTabBarSubViewModel), new GoTabsNavigationParameter { Type = typeof(GoMyJobsSubViewModel) }, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = GoMyJobsSubViewModel.AnalyticsComponentName });
                    }
                    break;
                case InboxMessageType.GoFreeMessage:
                    // A free-form Go message gets the same plain jobs-overview command as
                    // GoJobsAvailable.
                    SetNavigateToGoJobsAction(inboxMessage);
                    break;
                case InboxMessageType.GoRegistrationCallbackRequest:
                    // If the URL parameter is missing, NavigateAction is left as it was and the
                    // message has no tap action.
                    if (inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterExternalUrl, out string externalUrl))
                    {
                        // The lambda captures externalUrl, NavigateText and Title when tapped, not
                        // when created.
                        inboxMessage.NavigateAction = new MvvmCross.Commands.MvxAsyncCommand(() => ExecuteCallbackRequestCommand(externalUrl, inboxMessage.NavigateText, inboxMessage.Title));
                    }
                    break;
                case InboxMessageType.GoRegistrationCallbackRequestPhone:
                    // As with the URL case, a missing phone parameter leaves the message without a
                    // tap action from this helper.
                    if (inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterPhone, out string phone))
                    {
                        // The phone string found here is handed unchanged to
                        // ExecuteCallbackRequestPhoneCommand when the command runs.
                        inboxMessage.NavigateAction = new MvvmCross.Commands.MvxAsyncCommand(() => ExecuteCallbackRequestPhoneCommand(phone, inboxMessage.NavigateText, inboxMessage.Title));
                    }
                    break;
            }
        }

        private static void AddActionToIplanInboxMessage(InboxMessage inboxMessage, List<UserRole> userRoles)
        {
            // Without the Iplan role, no schedule or availability action is attached, whatever the
            // message type.
            if (!userRoles.Contains(UserRole.Iplan))
            {
                return;
            }
            // Extra-shift messages need the ExtraShifts role on top of Iplan, or they get no
            // action.
            if (inboxMessage.MessageType == InboxMessageType.ExtraShiftsAvailable && !userRoles.Contains(UserRole.ExtraShifts))
            {
                return;
            }
            switch (inboxMessage.MessageType)
            {
                // Approved and rejected availability messages build identical commands that open
                // the availability screen with no parameter.
                case InboxMessageType.AvailabilityApproved:
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<AvailabilitySubViewModel>(AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = AvailabilitySubViewModel.AnalyticsComponentName });
                    break;
                case InboxMessageType.AvailabilityRejected:
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<AvailabilitySubViewModel>(AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = AvailabilitySubViewModel.AnalyticsComponentName });
                    break;
                case InboxMessageType.ScheduleStartTimeChanged:
                case InboxMessageType.ScheduleEndTimeChanged:
                case InboxMessageType.NewSchedule:
                case InboxMessageType.ScheduleChanged:
                    // These four schedule types open the overview tab with no start date or shift
                    // id. Only CallUpNew passes those through.
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(typeof(ScheduleTabBarViewModel), new ScheduleTabsNavigationParameter { Type = typeof(ScheduleOverviewViewModel) }, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = ScheduleOverviewViewModel.AnalyticsComponentName });
                    break;
                case InboxMessageType.ExtraShiftsAvailable:
                    inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(typeof(ScheduleTabBarViewModel), new ScheduleTabsNavigationParameter { Type = typeof(ScheduleExtraShiftsSubViewModel) }, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = ScheduleExtraShiftsSubViewModel.AnalyticsComponentName });
                    break;
                case InboxMessageType.CallUpNew:
                    // A new call-up opens the schedule overview positioned by the message's shift
                    // id and start date.
                    SetNavigateToScheduleOverviewAction(inboxMessage);
                    break;
                case InboxMessageType.CallUpChanged:
                case InboxMessageType.CallUpCancelled:
                case InboxMessageType.ShiftChanged:
                    // Changed and cancelled call-ups and shift changes open the detail page of one
                    // shift instead of the overview.
                    SetNavigateToScheduleDetailAction(inboxMessage);
                    break;
            }
        }

        /// <summary>
        /// actionText and titleText are accepted but not used. The call goes straight to the
        /// platform dialler.
        /// </summary>
        private static Task ExecuteCallbackRequestPhoneCommand(string phone, string actionText, string titleText)
        {
            // The method returns a completed task so that it fits the Func<Task> that
            // MvxAsyncCommand expects.
            PhoneUtils.MakePhoneCall(phone);
            return Task.CompletedTask;
        }

        private static async Task ExecuteCallbackRequestCommand(string externalUrl, string actionText, string titleText)
        {
            // The callback is registered before the browser opens. If registration throws, the
            // exception propagates and the URL is never opened.
            await DependencyUtils.Resolve<IGoService>().RegisterCallbackAsync();
            try
            {
                // actionText, which holds the message's NavigateText read when the command runs,
                // is passed as the second argument. titleText is not used.
                await BrowserUtils.OpenAsync(externalUrl, actionText);
            }
            catch (UriFormatException e)
            {
                // Only UriFormatException is caught and logged under the "GoService" tag. Any
                // other exception from opening the browser propagates out of the command.
                LogTrace.TaggedTrace("GoService", $"Invalid callback url {externalUrl}.", e);
            }
        }

        private static void SetNavigateToGoJobsAction(InboxMessage inboxMessage)
        {
            // Builds the same command as the GoJobsAvailable case: the Go tab bar with the
            // job-overview component name as the analytics link screen.
            inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<GoTabBarSubViewModel>(AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = GoJobOverviewSubViewModel.AnalyticsComponentName });
        }

        private static void SetNavigateToScheduleOverviewAction(InboxMessage inboxMessage)
        {
            // A missing key leaves shiftId null. long.TryParse then returns false and sets
            // shiftIdLong to 0, so "1234" gives 1234 while "abc" or a missing key gives 0.
            inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterShiftId, out string shiftId);
            // A missing or non-numeric shift id leaves shiftIdLong at 0.
            _ = long.TryParse(shiftId, out long shiftIdLong);
            // A missing start-date key leaves shiftStartDate null.
            inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterStartDate, out string shiftStartDate);
            // The start date string is passed to Convert even when the parameter is absent, in
            // which case it is null.
            var navigationParameter = new ScheduleOverviewNavigationParameter { StartDate = shiftStartDate.Convert(), ShiftId = shiftIdLong };
            // The overview parameter is nested in TabNavigationParameters, so the tab bar receives
            // both the tab type and the date and shift to show.
            inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(typeof(ScheduleTabBarViewModel), new ScheduleTabsNavigationParameter { Type = typeof(ScheduleOverviewViewModel), TabNavigationParameters = navigationParameter }, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = ScheduleOverviewViewModel.AnalyticsComponentName });
        }

        private static void SetNavigateToScheduleDetailAction(InboxMessage inboxMessage)
        {
            // Same parsing as the overview action: the shift id string becomes a long, and 0 is
            // used when it is missing or not numeric.
            inboxMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterShiftId, out string shiftId);
            // A missing or non-numeric shift id opens the detail page with ShiftId 0.
            _ = long.TryParse(shiftId, out long shiftIdLong);
            // The source name tells the detail page it was opened from the inbox detail.
            var scheduleDetailNavigationParameter = new ScheduleDetailNavigationParameter { ShiftId = shiftIdLong, SourceViewModelComponentName = InboxDetailViewModel.AnalyticsComponentName };
            // Unlike the overview action, this opens ScheduleDetailViewModel directly rather than
            // going through the schedule tab bar.
            inboxMessage.NavigateAction = NavigationCommandUtils.CreateNavigationCommand<ScheduleDetailNavigationParameter>(typeof(ScheduleDetailViewModel), scheduleDetailNavigationParameter, AnalyticsEvents.event_tap_text_deeplink, new Dictionary<string, object> { [AnalyticsEvents.parameter_link_title] = inboxMessage.NavigateText, [AnalyticsEvents.parameter_link_screen] = ScheduleDetailViewModel.AnalyticsComponentName });
        }
    }
}
