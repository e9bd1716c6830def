namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Keys of the settings kept per device in the UserSetting table.
    /// </summary>
    public enum UserSettings
    {
        AllNotifications,
        AllNotificationsDay,
        AllNotificationsEvening,
        AllNotificationsNight,
        FinanceNotifications,
        GoNotificationsJobsAvailable,
        GoNotificationsLastMinuteJob,
        GoNotificationsRequestApproved,
        GoNotificationsRequestRejected,
        HasActiveOnboardingSyncingFlag,
        IsDeviceRegistered,
        IsDeviceRegisteredToLoggedInUser,
        LanguageCode,
        LastTimeSinceUpdateApp,
        LocationPermissionForThankYou,
        LocationPermissionRequestedForExpiredVacancy,
        LocationPermissionRequestedForJobsForYou,
        LocationPermissionRequestedForNoVacancyData,
        NewVersionAvailable,
        NotificationCounterNew,
        NotificationCounterOld,
        NotificationForceSyncSetting,
        NumberOfScheduleWeeks,
        OnboardingNavigationType,
        PlanningNotificationsAvailabilityApproved,
        PlanningNotificationsAvailabilityDeclined,
        PlanningNotificationsCallUpNotification,
        PlanningNotificationsExtraShiftsAvailable,
        RegistrationIdentifier,
        SelectedCalendar,
        SignedIntoTheNetwork,
        ToBeDeletedGeneralInboxMessageId,
        ToBeDeletedPlanningInboxMessageId,
        TouchIDEnabled,
        VersionAvailableCheckVersion,
        WorkedHoursTravelExpensesNotifications
    }
}
