/*
 * Defines inbox enums for message actions, message groups and message types. None of them sets
 * explicit integers, so each value follows declaration order, and inserting or reordering a member
 * shifts every later value. Members of the group and type enums carry a Description code string;
 * the action type carries none.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Inbox.Common
{
    /// <summary>
    /// Only two actions exist, and with no Description attributes these members are identified by
    /// name or position alone.
    /// </summary>
    public enum InboxMessageActionType
    {
        Navigate,
        Phone
    }

    public enum InboxMessageGroupType
    {
        [Display(Description = "GENERAL")]
        General,
        [Display(Description = "PLANNING")]
        Planning,
        /// <summary>
        /// All comes last, so it holds value 2 after General at 0 and Planning at 1.
        /// </summary>
        [Display(Description = "ALL")]
        All
    }

    public enum InboxMessageType
    {
        /// <summary>
        /// GoJobRequestApproved is first at value 0, and each later member counts up by one through
        /// FreeMessage at 39.
        /// </summary>
        [Display(Description = "GO_JOBREQUEST_APPROVED")]
        GoJobRequestApproved,
        [Display(Description = "GO_JOBREQUEST_REJECTED")]
        GoJobRequestRejected,
        [Display(Description = "GO_JOBREQUEST_REJECTED_BYUSER")]
        GoJobRequestRejectedByUser,
        [Display(Description = "GO_JOBS_AVAILABLE")]
        GoJobsAvailable,
        [Display(Description = "GO_LASTMINUTEJOB_AVAILABLE")]
        GoLastMinuteJobAvailable,
        [Display(Description = "GO_REGISTRATION_CALLBACK_REQUEST")]
        GoRegistrationCallbackRequest,
        [Display(Description = "GO_REGISTRATION_CALLBACK_REQUEST_PHONE")]
        GoRegistrationCallbackRequestPhone,
        [Display(Description = "GO_REGISTRATION_APPROVED")]
        GoRegistrationApproved,
        [Display(Description = "GO_REGISTRATION_REJECTED")]
        GoRegistrationRejected,
        /// <summary>
        /// PaymentMessage sits between the registration and availability types at value 9.
        /// </summary>
        [Display(Description = "PAYMENT_MESSAGE")]
        PaymentMessage,
        [Display(Description = "AVAILABILITY_APPROVED")]
        AvailabilityApproved,
        [Display(Description = "AVAILABILITY_REQUEST_FOR_CAPACITY_CHECK")]
        AvailabilityRequestForCapacityCheck,
        [Display(Description = "AVAILABILITY_REJECTED")]
        AvailabilityRejected,
        [Display(Description = "AVAILABILITY_REQUEST")]
        AvailabilityRequest,
        [Display(Description = "SCHEDULE_STARTTIME_CHANGED")]
        ScheduleStartTimeChanged,
        [Display(Description = "SCHEDULE_ENDTIME_CHANGED")]
        ScheduleEndTimeChanged,
        [Display(Description = "PLANNING_INFOSHARING_POLICY_CHANGED")]
        PlanningInfoSharingPolicyChanged,
        [Display(Description = "NEW_SCHEDULE")]
        NewSchedule,
        [Display(Description = "SCHEDULE_CHANGED")]
        ScheduleChanged,
        [Display(Description = "PLANNING_RECOVERY_CALLED_TOOLATE")]
        PlanningRecoveryCalledTooLate,
        [Display(Description = "EXTRA_SHIFTS_AVAILABLE")]
        ExtraShiftsAvailable,
        /// <summary>
        /// The CallUp members use Description codes that spell CALLUP as one word, unlike the split
        /// member names.
        /// </summary>
        [Display(Description = "CALLUP_NEW")]
        CallUpNew,
        [Display(Description = "CALLUP_CHANGED")]
        CallUpChanged,
        [Display(Description = "CALLUP_CANCELLED")]
        CallUpCancelled,
        [Display(Description = "SHIFT_CHANGED")]
        ShiftChanged,
        /// <summary>
        /// This Description is REMINDER_NEWCHANGED_CALLUPS, without the Or that the member name
        /// adds.
        /// </summary>
        [Display(Description = "REMINDER_NEWCHANGED_CALLUPS")]
        ReminderNewOrChangedCallUps,
        [Display(Description = "REMINDER_CHANGED_SHIFTS")]
        ReminderChangedShifts,
        /// <summary>
        /// The onboarding members form one contiguous block, values 27 through 37.
        /// </summary>
        [Display(Description = "ONBOARDING_START")]
        OnboardingStart,
        [Display(Description = "ONBOARDING_REMINDER")]
        OnboardingReminder,
        [Display(Description = "ONBOARDING_INVALID_ID")]
        OnboardingInvalidID,
        [Display(Description = "ONBOARDING_VALID_ID")]
        OnboardingValidID,
        [Display(Description = "ONBOARDING_SIGNING_EXPIRED")]
        OnboardingSigningExpired,
        [Display(Description = "ONBOARDING_FINALIZE_DELAY")]
        OnboardingFinalizeDelay,
        [Display(Description = "ONBOARDING_MATCHING_INVALID")]
        OnboardingMatchingInvalid,
        [Display(Description = "ONBOARDING_FINISHED")]
        OnboardingFinished,
        [Display(Description = "ONBOARDING_EXPIRED")]
        OnboardingExpired,
        [Display(Description = "ONBOARDING_REVOKED")]
        OnboardingRevoked,
        [Display(Description = "ONBOARDING_FAILED")]
        OnboardingFailed,
        /// <summary>
        /// GoFreeMessage and FreeMessage are separate members with distinct codes and values 38 and
        /// 39.
        /// </summary>
        [Display(Description = "GO_FREE_MESSAGE")]
        GoFreeMessage,
        [Display(Description = "FREE_MESSAGE")]
        FreeMessage
    }
}
