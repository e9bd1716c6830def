namespace MeltaVo.Core.Messages;

internal partial class Messages
{
    internal static string message_EmployeeRosterChanged_actionText
    {
        get
        {
            return ResourceManager.GetString("message_EmployeeRosterChanged_actionText", resourceCulture);
        }
    }

    internal static string message_EmployeeRosterChanged_messageText
    {
        get
        {
            return ResourceManager.GetString("message_EmployeeRosterChanged_messageText", resourceCulture);
        }
    }

    internal static string message_EmployeeRosterChanged_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_EmployeeRosterChanged_messageTitle", resourceCulture);
        }
    }

    internal static string message_ExtraShiftsAvailable_actionText
    {
        get
        {
            return ResourceManager.GetString("message_ExtraShiftsAvailable_actionText", resourceCulture);
        }
    }

    internal static string message_ExtraShiftsAvailable_messageText
    {
        get
        {
            return ResourceManager.GetString("message_ExtraShiftsAvailable_messageText", resourceCulture);
        }
    }

    internal static string message_ExtraShiftsAvailable_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_ExtraShiftsAvailable_messageTitle", resourceCulture);
        }
    }

    internal static string message_FreeMessage_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_FreeMessage_messageTitle", resourceCulture);
        }
    }

    internal static string message_go_period_withenddate
    {
        get
        {
            return ResourceManager.GetString("message_go_period_withenddate", resourceCulture);
        }
    }

    internal static string message_go_period_withoutenddate
    {
        get
        {
            return ResourceManager.GetString("message_go_period_withoutenddate", resourceCulture);
        }
    }

    internal static string message_go_period_withoutendtime
    {
        get
        {
            return ResourceManager.GetString("message_go_period_withoutendtime", resourceCulture);
        }
    }

    internal static string message_GoFreeMessage_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoFreeMessage_actionText", resourceCulture);
        }
    }

    internal static string message_GoFreeMessage_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoFreeMessage_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoJobRequestApproved_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestApproved_actionText", resourceCulture);
        }
    }

    internal static string message_GoJobRequestApproved_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestApproved_messageText", resourceCulture);
        }
    }

    internal static string message_GoJobRequestApproved_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestApproved_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoJobRequestRejected_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestRejected_actionText", resourceCulture);
        }
    }

    internal static string message_GoJobRequestRejected_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestRejected_messageText", resourceCulture);
        }
    }

    internal static string message_GoJobRequestRejected_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestRejected_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoJobRequestRejectedByUser_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestRejectedByUser_actionText", resourceCulture);
        }
    }

    internal static string message_GoJobRequestRejectedByUser_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestRejectedByUser_messageText", resourceCulture);
        }
    }

    internal static string message_GoJobRequestRejectedByUser_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoJobRequestRejectedByUser_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoJobsAvailable_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobsAvailable_actionText", resourceCulture);
        }
    }

    internal static string message_GoJobsAvailable_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoJobsAvailable_messageText", resourceCulture);
        }
    }

    internal static string message_GoJobsAvailable_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoJobsAvailable_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoLastMinuteJobAvailable_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoLastMinuteJobAvailable_actionText", resourceCulture);
        }
    }

    internal static string message_GoLastMinuteJobAvailable_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoLastMinuteJobAvailable_messageText", resourceCulture);
        }
    }

    internal static string message_GoLastMinuteJobAvailable_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoLastMinuteJobAvailable_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoRegistrationApproved_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationApproved_messageText", resourceCulture);
        }
    }

    internal static string message_GoRegistrationApproved_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationApproved_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoRegistrationCallbackRequest_actionText
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationCallbackRequest_actionText", resourceCulture);
        }
    }

    internal static string message_GoRegistrationCallbackRequest_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationCallbackRequest_messageText", resourceCulture);
        }
    }

    internal static string message_GoRegistrationCallbackRequest_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationCallbackRequest_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoRegistrationCallbackRequestPhone_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationCallbackRequestPhone_messageTitle", resourceCulture);
        }
    }

    internal static string message_GoRegistrationRejected_messageText
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationRejected_messageText", resourceCulture);
        }
    }

    internal static string message_GoRegistrationRejected_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_GoRegistrationRejected_messageTitle", resourceCulture);
        }
    }

    internal static string message_NewSchedule_actionText
    {
        get
        {
            return ResourceManager.GetString("message_NewSchedule_actionText", resourceCulture);
        }
    }

    internal static string message_NewSchedule_messageText
    {
        get
        {
            return ResourceManager.GetString("message_NewSchedule_messageText", resourceCulture);
        }
    }

    internal static string message_NewSchedule_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_NewSchedule_messageTitle", resourceCulture);
        }
    }

    internal static string message_next_week
    {
        get
        {
            return ResourceManager.GetString("message_next_week", resourceCulture);
        }
    }

    internal static string message_OnboardingExpired_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingExpired_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingExpired_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingExpired_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingFailed_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFailed_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingFailed_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFailed_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingFinalizeDelay_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFinalizeDelay_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingFinalizeDelay_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFinalizeDelay_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingFinalizeDelay_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFinalizeDelay_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingFinished_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFinished_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingFinished_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingFinished_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingInvalidID_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingInvalidID_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingInvalidID_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingInvalidID_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingInvalidID_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingInvalidID_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingMatchingInvalid_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingMatchingInvalid_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingMatchingInvalid_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingMatchingInvalid_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingMatchingInvalid_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingMatchingInvalid_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingReminder_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingReminder_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingReminder_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingReminder_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingReminder_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingReminder_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingRevoked_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingRevoked_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingRevoked_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingRevoked_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingSigningExpired_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingSigningExpired_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingSigningExpired_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingSigningExpired_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingSigningExpired_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingSigningExpired_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingStart_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingStart_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingStart_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingStart_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingStart_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingStart_messageTitle", resourceCulture);
        }
    }

    internal static string message_OnboardingValidID_actionText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingValidID_actionText", resourceCulture);
        }
    }

    internal static string message_OnboardingValidID_messageText
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingValidID_messageText", resourceCulture);
        }
    }

    internal static string message_OnboardingValidID_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_OnboardingValidID_messageTitle", resourceCulture);
        }
    }

    internal static string message_PaymentMessage_actionText
    {
        get
        {
            return ResourceManager.GetString("message_PaymentMessage_actionText", resourceCulture);
        }
    }

    internal static string message_PaymentMessage_messageText
    {
        get
        {
            return ResourceManager.GetString("message_PaymentMessage_messageText", resourceCulture);
        }
    }

    internal static string message_PaymentMessage_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_PaymentMessage_messageTitle", resourceCulture);
        }
    }

    internal static string message_PlanningInfoSharingPolicyChanged_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_PlanningInfoSharingPolicyChanged_messageTitle", resourceCulture);
        }
    }

    internal static string message_PlanningRecoveryCalledTooLate_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_PlanningRecoveryCalledTooLate_messageTitle", resourceCulture);
        }
    }

    internal static string message_ScheduleChanged_actionText
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleChanged_actionText", resourceCulture);
        }
    }

    internal static string message_ScheduleChanged_messageText
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleChanged_messageText", resourceCulture);
        }
    }

    internal static string message_ScheduleChanged_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleChanged_messageTitle", resourceCulture);
        }
    }

    internal static string message_ScheduleEndTimeChanged_actionText
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleEndTimeChanged_actionText", resourceCulture);
        }
    }

    internal static string message_ScheduleEndTimeChanged_messageText
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleEndTimeChanged_messageText", resourceCulture);
        }
    }

    internal static string message_ScheduleEndTimeChanged_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleEndTimeChanged_messageTitle", resourceCulture);
        }
    }

    internal static string message_ScheduleStartTimeChanged_actionText
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleStartTimeChanged_actionText", resourceCulture);
        }
    }

    internal static string message_ScheduleStartTimeChanged_messageText
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleStartTimeChanged_messageText", resourceCulture);
        }
    }

    internal static string message_ScheduleStartTimeChanged_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_ScheduleStartTimeChanged_messageTitle", resourceCulture);
        }
    }

    internal static string message_ShiftChanged_actionText
    {
        get
        {
            return ResourceManager.GetString("message_ShiftChanged_actionText", resourceCulture);
        }
    }

    internal static string message_StudentJobsAvailable_actionText
    {
        get
        {
            return ResourceManager.GetString("message_StudentJobsAvailable_actionText", resourceCulture);
        }
    }

    internal static string message_StudentJobsAvailable_messageText
    {
        get
        {
            return ResourceManager.GetString("message_StudentJobsAvailable_messageText", resourceCulture);
        }
    }

    internal static string message_StudentJobsAvailable_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_StudentJobsAvailable_messageTitle", resourceCulture);
        }
    }

    internal static string message_StudentRequestApproved_actionText
    {
        get
        {
            return ResourceManager.GetString("message_StudentRequestApproved_actionText", resourceCulture);
        }
    }

    internal static string message_StudentRequestApproved_messageText
    {
        get
        {
            return ResourceManager.GetString("message_StudentRequestApproved_messageText", resourceCulture);
        }
    }

    internal static string message_StudentRequestApproved_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_StudentRequestApproved_messageTitle", resourceCulture);
        }
    }

    internal static string message_StudentRequestRejected_actionText
    {
        get
        {
            return ResourceManager.GetString("message_StudentRequestRejected_actionText", resourceCulture);
        }
    }

    internal static string message_StudentRequestRejected_messageText
    {
        get
        {
            return ResourceManager.GetString("message_StudentRequestRejected_messageText", resourceCulture);
        }
    }

    internal static string message_StudentRequestRejected_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_StudentRequestRejected_messageTitle", resourceCulture);
        }
    }

    internal static string message_upto
    {
        get
        {
            return ResourceManager.GetString("message_upto", resourceCulture);
        }
    }

    internal static string message_UserMessage_actionText
    {
        get
        {
            return ResourceManager.GetString("message_UserMessage_actionText", resourceCulture);
        }
    }

    internal static string message_UserMessage_messageTitle
    {
        get
        {
            return ResourceManager.GetString("message_UserMessage_messageTitle", resourceCulture);
        }
    }

    internal static string month
    {
        get
        {
            return ResourceManager.GetString("month", resourceCulture);
        }
    }

    internal static string myagreementsoverview_body
    {
        get
        {
            return ResourceManager.GetString("myagreementsoverview_body", resourceCulture);
        }
    }

    internal static string myagreementsoverview_collapse_label
    {
        get
        {
            return ResourceManager.GetString("myagreementsoverview_collapse_label", resourceCulture);
        }
    }

    internal static string myagreementsoverview_emptyview_label
    {
        get
        {
            return ResourceManager.GetString("myagreementsoverview_emptyview_label", resourceCulture);
        }
    }

    internal static string myagreementsoverview_expand_label
    {
        get
        {
            return ResourceManager.GetString("myagreementsoverview_expand_label", resourceCulture);
        }
    }

    internal static string myagreementsoverview_externallinks_title
    {
        get
        {
            return ResourceManager.GetString("myagreementsoverview_externallinks_title", resourceCulture);
        }
    }

    internal static string myagreementsoverview_menu_item_title
    {
        get
        {
            return ResourceManager.GetString("myagreementsoverview_menu_item_title", resourceCulture);
        }
    }

    internal static string myagreementspreview_emptyview_label
    {
        get
        {
            return ResourceManager.GetString("myagreementspreview_emptyview_label", resourceCulture);
        }
    }

    internal static string navigation_category_agreements_title
    {
        get
        {
            return ResourceManager.GetString("navigation_category_agreements_title", resourceCulture);
        }
    }

    internal static string navigation_category_finance_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_finance_message", resourceCulture);
        }
    }

    internal static string navigation_category_finance_shortcutmessage
    {
        get
        {
            return ResourceManager.GetString("navigation_category_finance_shortcutmessage", resourceCulture);
        }
    }

    internal static string navigation_category_general_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_general_message", resourceCulture);
        }
    }

    internal static string navigation_category_gojobalert_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_gojobalert_message", resourceCulture);
        }
    }

    internal static string navigation_category_health_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_health_message", resourceCulture);
        }
    }

    internal static string navigation_category_hrrelated_title
    {
        get
        {
            return ResourceManager.GetString("navigation_category_hrrelated_title", resourceCulture);
        }
    }

    internal static string navigation_category_mywork_title
    {
        get
        {
            return ResourceManager.GetString("navigation_category_mywork_title", resourceCulture);
        }
    }

    internal static string navigation_category_planning_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_planning_message", resourceCulture);
        }
    }

    internal static string navigation_category_profile_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_profile_message", resourceCulture);
        }
    }

    internal static string navigation_category_searchjobs_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_searchjobs_message", resourceCulture);
        }
    }

    internal static string navigation_category_timesheet_message
    {
        get
        {
            return ResourceManager.GetString("navigation_category_timesheet_message", resourceCulture);
        }
    }

    internal static string navigation_category_vacancies_shortcutmessage
    {
        get
        {
            return ResourceManager.GetString("navigation_category_vacancies_shortcutmessage", resourceCulture);
        }
    }

    internal static string navigation_delete_account_message
    {
        get
        {
            return ResourceManager.GetString("navigation_delete_account_message", resourceCulture);
        }
    }

    internal static string navigation_finance_annuals_message
    {
        get
        {
            return ResourceManager.GetString("navigation_finance_annuals_message", resourceCulture);
        }
    }

    internal static string navigation_finance_ikbbmc_message
    {
        get
        {
            return ResourceManager.GetString("navigation_finance_ikbbmc_message", resourceCulture);
        }
    }

    internal static string navigation_finance_payments_message
    {
        get
        {
            return ResourceManager.GetString("navigation_finance_payments_message", resourceCulture);
        }
    }

    internal static string navigation_finance_payslips_message
    {
        get
        {
            return ResourceManager.GetString("navigation_finance_payslips_message", resourceCulture);
        }
    }

    internal static string navigation_general_disclaimer_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_disclaimer_message", resourceCulture);
        }
    }

    internal static string navigation_general_language_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_language_message", resourceCulture);
        }
    }

    internal static string navigation_general_scheduleexport_settings_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_scheduleexport_settings_message", resourceCulture);
        }
    }

    internal static string navigation_general_scheduleweek_settings_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_scheduleweek_settings_message", resourceCulture);
        }
    }

    internal static string navigation_general_screenshots_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_screenshots_message", resourceCulture);
        }
    }

    internal static string navigation_general_settings_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_settings_message", resourceCulture);
        }
    }

    internal static string navigation_general_support_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_support_message", resourceCulture);
        }
    }

    internal static string navigation_general_touchidsettings_message
    {
        get
        {
            return ResourceManager.GetString("navigation_general_touchidsettings_message", resourceCulture);
        }
    }

    internal static string navigation_gojobalert_activatejobs_message
    {
        get
        {
            return ResourceManager.GetString("navigation_gojobalert_activatejobs_message", resourceCulture);
        }
    }

    internal static string navigation_gojobalert_applyjobs_message
    {
        get
        {
            return ResourceManager.GetString("navigation_gojobalert_applyjobs_message", resourceCulture);
        }
    }

    internal static string navigation_header_anonymous_body
    {
        get
        {
            return ResourceManager.GetString("navigation_header_anonymous_body", resourceCulture);
        }
    }

    internal static string navigation_header_anonymous_title
    {
        get
        {
            return ResourceManager.GetString("navigation_header_anonymous_title", resourceCulture);
        }
    }

    internal static string navigation_header_createaccount_button
    {
        get
        {
            return ResourceManager.GetString("navigation_header_createaccount_button", resourceCulture);
        }
    }

    internal static string navigation_header_login_button
    {
        get
        {
            return ResourceManager.GetString("navigation_header_login_button", resourceCulture);
        }
    }

    internal static string navigation_health_sickness_message
    {
        get
        {
            return ResourceManager.GetString("navigation_health_sickness_message", resourceCulture);
        }
    }

    internal static string navigation_planning_availability_message
    {
        get
        {
            return ResourceManager.GetString("navigation_planning_availability_message", resourceCulture);
        }
    }

    internal static string navigation_planning_extrashifts_message
    {
        get
        {
            return ResourceManager.GetString("navigation_planning_extrashifts_message", resourceCulture);
        }
    }

    internal static string navigation_planning_schedule_message
    {
        get
        {
            return ResourceManager.GetString("navigation_planning_schedule_message", resourceCulture);
        }
    }

    internal static string navigation_profile_details_message
    {
        get
        {
            return ResourceManager.GetString("navigation_profile_details_message", resourceCulture);
        }
    }

    internal static string navigation_searchjobs_vacancies_message
    {
        get
        {
            return ResourceManager.GetString("navigation_searchjobs_vacancies_message", resourceCulture);
        }
    }

    internal static string navigation_security_createaccount_message
    {
        get
        {
            return ResourceManager.GetString("navigation_security_createaccount_message", resourceCulture);
        }
    }

    internal static string navigation_security_login_message
    {
        get
        {
            return ResourceManager.GetString("navigation_security_login_message", resourceCulture);
        }
    }

    internal static string navigation_security_logout_message
    {
        get
        {
            return ResourceManager.GetString("navigation_security_logout_message", resourceCulture);
        }
    }

    internal static string navigation_security_unregister_message
    {
        get
        {
            return ResourceManager.GetString("navigation_security_unregister_message", resourceCulture);
        }
    }

    internal static string navigation_timesheet_holidaybalance_message
    {
        get
        {
            return ResourceManager.GetString("navigation_timesheet_holidaybalance_message", resourceCulture);
        }
    }

    internal static string navigation_timesheet_leave_message
    {
        get
        {
            return ResourceManager.GetString("navigation_timesheet_leave_message", resourceCulture);
        }
    }

    internal static string navigation_timesheet_overview_message
    {
        get
        {
            return ResourceManager.GetString("navigation_timesheet_overview_message", resourceCulture);
        }
    }

    internal static string navigation_timesheet_submit_message
    {
        get
        {
            return ResourceManager.GetString("navigation_timesheet_submit_message", resourceCulture);
        }
    }

    internal static string not_available_subtitle
    {
        get
        {
            return ResourceManager.GetString("not_available_subtitle", resourceCulture);
        }
    }

    internal static string notifications_not_available_explanation_text
    {
        get
        {
            return ResourceManager.GetString("notifications_not_available_explanation_text", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_body", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_button_action
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_button_action", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_listitem_four_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_listitem_four_label", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_listitem_one_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_listitem_one_label", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_listitem_three_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_listitem_three_label", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_listitem_two_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_listitem_two_label", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_introduction_title
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_introduction_title", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_photocriteria_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_photocriteria_body", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_photocriteria_button_action
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_photocriteria_button_action", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_photocriteria_explanation_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_photocriteria_explanation_body", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_photocriteria_explanation_one_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_photocriteria_explanation_one_label", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_photocriteria_explanation_three_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_photocriteria_explanation_three_label", resourceCulture);
        }
    }

    internal static string onboarding_documentverification_photocriteria_explanation_two_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_documentverification_photocriteria_explanation_two_label", resourceCulture);
        }
    }

    internal static string onboarding_ended_message
    {
        get
        {
            return ResourceManager.GetString("onboarding_ended_message", resourceCulture);
        }
    }

    internal static string onboarding_homecard_body_notstarted
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_body_notstarted", resourceCulture);
        }
    }

    internal static string onboarding_homecard_body_signing
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_body_signing", resourceCulture);
        }
    }

    internal static string onboarding_homecard_body_started
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_body_started", resourceCulture);
        }
    }

    internal static string onboarding_homecard_button_notstarted
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_button_notstarted", resourceCulture);
        }
    }

    internal static string onboarding_homecard_button_signing
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_button_signing", resourceCulture);
        }
    }

    internal static string onboarding_homecard_button_started
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_button_started", resourceCulture);
        }
    }

    internal static string onboarding_homecard_title
    {
        get
        {
            return ResourceManager.GetString("onboarding_homecard_title", resourceCulture);
        }
    }

    internal static string onboarding_lbv_apply_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_apply_body", resourceCulture);
        }
    }

    internal static string onboarding_lbv_apply_button_no_action
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_apply_button_no_action", resourceCulture);
        }
    }

    internal static string onboarding_lbv_apply_button_yes_action
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_apply_button_yes_action", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_body", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_button_no_action
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_button_no_action", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_button_yes_action
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_button_yes_action", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_correctchoice_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_correctchoice_label", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_document_preview_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_document_preview_body", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_listitem_no_taxreduction_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_listitem_no_taxreduction_label", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_listitem_otheremployers_active_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_listitem_otheremployers_active_label", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_listitem_daldaren_active_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_listitem_daldaren_active_label", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_listitem_taxreduction_date_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_listitem_taxreduction_date_label", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_navigational_listitem_label
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_navigational_listitem_label", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_screentitle_title
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_screentitle_title", resourceCulture);
        }
    }

    internal static string onboarding_lbv_confirmation_taxreduction_multiple_employers_body
    {
        get
        {
            return ResourceManager.GetString("onboarding_lbv_confirmation_taxreduction_multiple_employers_body", resourceCulture);
        }
    }
}
