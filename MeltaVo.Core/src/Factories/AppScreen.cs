/*
 * Enumerates startup screens as 53 implicit values, from GoDetail at 0 to LanguageSettings at 52.
 */
namespace MeltaVo.Core.Factories;

/// <summary>
/// Enumeration with all screens that can be startup screens
/// </summary>
public enum AppScreen
{
    /// <summary>
    /// Values follow declaration order, so inserting a member mid-list shifts every later value.
    /// Any number kept outside this enum would then name a different screen.
    /// </summary>
    GoDetail,
    GoJobs,
    GoApplyIntroduction,
    GoApplyWaiting,
    MyJobs,
    ExtraShifts,
    Availability,
    TimesheetOverview,
    HolidayBalance,
    Payments,
    Payslips,
    AnnualStatements,
    HelpAndFeedback,
    NotificationSettings,
    ExportScheduleSettings,
    Terms,
    ChangePincode,
    /// <summary>
    /// Home is 17. The default value is GoDetail, 0, not Home.
    /// </summary>
    Home,
    InboxGeneral,
    InboxPlanning,
    Tour,
    Health,
    HealthRecoverySickness,
    HealthRecoveryMaternityLeave,
    VacanciesResult,
    VacanciesPersonalized,
    VacanciesMyApplications,
    CreateAccount,
    Login,
    LogOut,
    Settings,
    SecuritySettings,
    GoVideo,
    GoCardDetail,
    GoSettings,
    GoSettingsPopup,
    VacanciesDirectApplyFormPage,
    ScheduleOverview,
    ScheduleDetail,
    ScheduleWeekSettings,
    ScheduleSettings,
    MyAgreements,
    OnboardingPreboarding,
    OnboardingOverview,
    LeaveDORVIMEX,
    IKBBMC,
    Network,
    NetworkSettings,
    NetworkTour,
    NetworkNotSignedIn,
    ExpensesOverview,
    AccountSettings,
    LanguageSettings
}
