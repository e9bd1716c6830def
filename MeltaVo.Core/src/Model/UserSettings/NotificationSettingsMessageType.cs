/*
 * Lists the ten notification message types used in user settings, valued 0 (PaymentMessage) to 9,
 * with no Display attributes.
 */
namespace MeltaVo.Core.Model.UserSettings
{
    public enum NotificationSettingsMessageType
    {
        PaymentMessage,
        CallUpNotification,
        AvailabilityApproved,
        AvailabilityRejected,
        ExtraShiftsAvailable,
        GoJobsAvailable,
        GoLastMinuteJobAvailable,
        GoJobRequestApproved,
        GoJobRequestRejected,
        TravelExpensesRejected
    }
}
