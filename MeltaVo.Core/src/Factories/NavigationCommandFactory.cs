/*
 * Turns an AppScreen value into a ready navigation command that carries the caller's analytics
 * label. Several screens share one command class and differ only by an enum argument, which picks
 * a tab, job type, inbox, schedule view or sickness type. The overload that takes
 * NavigationParameters builds parameter-aware commands for a few screens. Every other screen goes
 * to the plain overload, which drops the parameters. Screens without a case get null, so callers
 * must check the result before binding or executing it.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Health.Common;
using MeltaVo.Core.Commands.NavigateCommands;

namespace MeltaVo.Core.Factories
{
    public class NavigationCommandFactory : INavigationCommandFactory
    {
        /// <summary>
        /// Creates a new command on every call, so each caller gets its own instance.
        /// </summary>
        public IMvxCommand Create(AppScreen item, string analyticsNavigateWithWhat)
        {
            switch (item)
            {
                // Each case passes analyticsNavigateWithWhat through unchanged to become the
                // analytics label of the command.
                case AppScreen.Availability:
                    return new NavigateToAvailabilityCommand(analyticsNavigateWithWhat);
                case AppScreen.TimesheetOverview:
                    return new NavigateToTimesheetsOverviewCommand(analyticsNavigateWithWhat);
                case AppScreen.HolidayBalance:
                    return new NavigateToHolidayBalanceCommand(analyticsNavigateWithWhat);
                case AppScreen.HelpAndFeedback:
                    return new NavigateToSupportCommand(analyticsNavigateWithWhat);
                case AppScreen.NotificationSettings:
                    return new NavigateToNotificationSettingsCommand(analyticsNavigateWithWhat);
                case AppScreen.ExportScheduleSettings:
                    return new NavigateToExportScheduleSettingsCommand(analyticsNavigateWithWhat);
                case AppScreen.Terms:
                    return new NavigateToTermsCommand(analyticsNavigateWithWhat);
                case AppScreen.ChangePincode:
                    return new NavigateToChangePincodeCommand(analyticsNavigateWithWhat);
                // GoJobs and MyJobs share one command class; the GoJobType argument picks the job
                // overview or the user's own jobs.
                case AppScreen.GoJobs:
                    return new NavigateToGoJobCommand(GoJobType.JobOverview, analyticsNavigateWithWhat);
                case AppScreen.MyJobs:
                    return new NavigateToGoJobCommand(GoJobType.MyJobs, analyticsNavigateWithWhat);
                // Built the same way as the GoCardDetail case below, so both screens open the same
                // destination.
                case AppScreen.GoApplyIntroduction:
                    return new NavigateToGoCardDetailCommand(analyticsNavigateWithWhat);
                case AppScreen.GoApplyWaiting:
                    return new NavigateToGoWaitingCommand(analyticsNavigateWithWhat);
                case AppScreen.Tour:
                    return new NavigateToTourCommand(analyticsNavigateWithWhat);
                case AppScreen.Home:
                    return new NavigateToHomeCommand(analyticsNavigateWithWhat);
                // The inbox command takes its screen type from a nested enum, here the general
                // inbox and below the planning inbox.
                case AppScreen.InboxGeneral:
                    return new NavigateToInboxCommand(NavigateToInboxCommand.InboxScreenType.General, analyticsNavigateWithWhat);
                case AppScreen.InboxPlanning:
                    return new NavigateToInboxCommand(NavigateToInboxCommand.InboxScreenType.Planning, analyticsNavigateWithWhat);
                case AppScreen.Health:
                    return new NavigateToHealthCommand(analyticsNavigateWithWhat);
                // Both health recovery screens use one command, told apart by SicknessType.
                case AppScreen.HealthRecoverySickness:
                    return new NavigateToHealthRecoveryCommand(SicknessType.Sickness, analyticsNavigateWithWhat);
                case AppScreen.HealthRecoveryMaternityLeave:
                    return new NavigateToHealthRecoveryCommand(SicknessType.MaternityLeave, analyticsNavigateWithWhat);
                // The three vacancy screens share one command and pick a tab through its nested
                // VacanciesTabType.
                case AppScreen.VacanciesResult:
                    return new NavigateToVacanciesCommand(NavigateToVacanciesCommand.VacanciesTabType.Result, analyticsNavigateWithWhat);
                case AppScreen.VacanciesPersonalized:
                    return new NavigateToVacanciesCommand(NavigateToVacanciesCommand.VacanciesTabType.Personalized, analyticsNavigateWithWhat);
                case AppScreen.VacanciesMyApplications:
                    return new NavigateToVacanciesCommand(NavigateToVacanciesCommand.VacanciesTabType.MyApplications, analyticsNavigateWithWhat);
                // Payments, payslips and annual statements are tabs of one finances command.
                case AppScreen.Payments:
                    return new NavigateToFinancesCommand(NavigateToFinancesCommand.FinancesTabType.Payments, analyticsNavigateWithWhat);
                case AppScreen.Payslips:
                    return new NavigateToFinancesCommand(NavigateToFinancesCommand.FinancesTabType.Payslips, analyticsNavigateWithWhat);
                case AppScreen.AnnualStatements:
                    return new NavigateToFinancesCommand(NavigateToFinancesCommand.FinancesTabType.AnnualStatements, analyticsNavigateWithWhat);
                case AppScreen.CreateAccount:
                    return new NavigateToCreateAccountCommand(analyticsNavigateWithWhat);
                case AppScreen.Network:
                    return new NavigateToNetworkCommand(analyticsNavigateWithWhat);
                case AppScreen.NetworkSettings:
                    return new NavigateToNetworkContactSettingCommand(analyticsNavigateWithWhat);
                case AppScreen.Login:
                    return new NavigateToLoginCommand(analyticsNavigateWithWhat);
                case AppScreen.Settings:
                    return new NavigateToSettingsCommand(analyticsNavigateWithWhat);
                case AppScreen.SecuritySettings:
                    return new NavigateToSecuritySettingsCommand(analyticsNavigateWithWhat);
                case AppScreen.NetworkTour:
                    return new NavigateToNetworkTourCommand(analyticsNavigateWithWhat);
                case AppScreen.GoVideo:
                    return new NavigateToGoVideoCommand(analyticsNavigateWithWhat);
                case AppScreen.GoCardDetail:
                    return new NavigateToGoCardDetailCommand(analyticsNavigateWithWhat);
                // The settings popup opens in activation mode, because that command always passes
                // the activation flow type.
                case AppScreen.GoSettingsPopup:
                    return new NavigateToActivateGoPopupCommand(analyticsNavigateWithWhat);
                case AppScreen.VacanciesDirectApplyFormPage:
                    return new NavigateToVacanciesDirectApplyFormCommand(analyticsNavigateWithWhat);
                case AppScreen.GoDetail:
                    return new NavigateToGoDetailCommand(analyticsNavigateWithWhat);
                case AppScreen.ExpensesOverview:
                    return new NavigateToExpensesOverviewCommand(analyticsNavigateWithWhat);
                // The schedule overview and extra shifts are two screen types of one schedule
                // command; schedule detail, settings and week settings have their own classes.
                case AppScreen.ScheduleOverview:
                    return new NavigateToScheduleCommand(NavigateToScheduleCommand.ScheduleScreenType.Overview, analyticsNavigateWithWhat);
                case AppScreen.ExtraShifts:
                    return new NavigateToScheduleCommand(NavigateToScheduleCommand.ScheduleScreenType.ExtraShifts, analyticsNavigateWithWhat);
                case AppScreen.ScheduleDetail:
                    return new NavigateToScheduleDetailCommand(analyticsNavigateWithWhat);
                case AppScreen.ScheduleSettings:
                    return new NavigateToScheduleSettingsCommand(analyticsNavigateWithWhat);
                case AppScreen.ScheduleWeekSettings:
                    return new NavigateToScheduleWeekSettingsCommand(analyticsNavigateWithWhat);
                case AppScreen.MyAgreements:
                    return new NavigateToMyAgreementsCommand(analyticsNavigateWithWhat);
                case AppScreen.OnboardingOverview:
                    return new NavigateToOnboardingOverviewCommand(analyticsNavigateWithWhat);
                case AppScreen.OnboardingPreboarding:
                    return new NavigateToOnboardingPreboardingCommand(analyticsNavigateWithWhat);
                case AppScreen.LeaveDORVIMEX:
                    return new NavigateToLeaveDORVIMEXCommand(analyticsNavigateWithWhat);
                case AppScreen.IKBBMC:
                    return new NavigateToIKBBMCCommand(analyticsNavigateWithWhat);
                // Any AppScreen value without a case yields null, not an exception.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only GoDetail, GoJobs, MyJobs, ScheduleOverview and ScheduleDetail use the parameters.
        /// Every other screen falls through to the plain overload, and its parameters are dropped.
        /// </summary>
        public IMvxCommand Create(AppScreen item, string analyticsNavigateWithWhat, NavigationParameters parameters)
        {
            switch (item)
            {
                // These cases call constructors that also take the parameters.
                case AppScreen.GoDetail:
                    return new NavigateToGoDetailCommand(analyticsNavigateWithWhat, parameters);
                case AppScreen.GoJobs:
                    return new NavigateToGoJobCommand(GoJobType.JobOverview, analyticsNavigateWithWhat, parameters);
                case AppScreen.MyJobs:
                    return new NavigateToGoJobCommand(GoJobType.MyJobs, analyticsNavigateWithWhat, parameters);
                case AppScreen.ScheduleOverview:
                    return new NavigateToScheduleCommand(NavigateToScheduleCommand.ScheduleScreenType.Overview, analyticsNavigateWithWhat, parameters);
                case AppScreen.ScheduleDetail:
                    return new NavigateToScheduleDetailCommand(analyticsNavigateWithWhat, parameters);
                // These explicit breaks behave like the absence of a case; both screens go to the
                // plain overload.
                case AppScreen.GoApplyIntroduction:
                    break;
                case AppScreen.GoApplyWaiting:
                    break;
            }

            // Reached by every screen without a parameter-aware case, including values the plain
            // overload maps to null.
            return Create(item, analyticsNavigateWithWhat);

        }

    }
}
