namespace MeltaVo.Core.Messages {
    internal partial class Messages {
        
        internal static string timesheet_weekselection_picker_title_text {
            get {
                return ResourceManager.GetString("timesheet_weekselection_picker_title_text", resourceCulture);
            }
        }
        
        internal static string timesheet_weekselection_validationmessages_alreadysubmittedpopup_message {
            get {
                return ResourceManager.GetString("timesheet_weekselection_validationmessages_alreadysubmittedpopup_message", resourceCulture);
            }
        }
        
        internal static string timesheet_weekselection_validationmessages_alreadysubmittedpopup_showoverview_text {
            get {
                return ResourceManager.GetString("timesheet_weekselection_validationmessages_alreadysubmittedpopup_showoverview_text", resourceCulture);
            }
        }
        
        internal static string timesheet_weekselection_validationmessages_alreadysubmittedpopup_showoverview_title {
            get {
                return ResourceManager.GetString("timesheet_weekselection_validationmessages_alreadysubmittedpopup_showoverview_title", resourceCulture);
            }
        }
        
        internal static string timesheet_weekselection_validationmessages_noplacements_message {
            get {
                return ResourceManager.GetString("timesheet_weekselection_validationmessages_noplacements_message", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_dialog_confirmDelete_body {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_dialog_confirmDelete_body", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_dialog_confirmDelete_cancel_action {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_dialog_confirmDelete_cancel_action", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_dialog_confirmDelete_delete_action {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_dialog_confirmDelete_delete_action", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_dialog_confirmDelete_title {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_dialog_confirmDelete_title", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_done_action {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_done_action", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_helper_characterLimit {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_helper_characterLimit", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_input_department_placeholder_label {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_input_department_placeholder_label", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_input_hourType_placeholder_label {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_input_hourType_placeholder_label", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_input_memo_label {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_input_memo_label", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_input_project_placeholder_label {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_input_project_placeholder_label", resourceCulture);
            }
        }
        
        internal static string timesheets_hourEntry_notice_readonlyDay_body {
            get {
                return ResourceManager.GetString("timesheets_hourEntry_notice_readonlyDay_body", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_dropdown_hint_label {
            get {
                return ResourceManager.GetString("timesheets_overview_dropdown_hint_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_dropdown_label {
            get {
                return ResourceManager.GetString("timesheets_overview_dropdown_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_emptyState_body {
            get {
                return ResourceManager.GetString("timesheets_overview_emptyState_body", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_emptyState_title {
            get {
                return ResourceManager.GetString("timesheets_overview_emptyState_title", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_expansionPanel_content_body {
            get {
                return ResourceManager.GetString("timesheets_overview_expansionPanel_content_body", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_expansionPanel_header_label {
            get {
                return ResourceManager.GetString("timesheets_overview_expansionPanel_header_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_pageTitle_title {
            get {
                return ResourceManager.GetString("timesheets_overview_pageTitle_title", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_startWeek_action {
            get {
                return ResourceManager.GetString("timesheets_overview_startWeek_action", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_weekItem_date_label {
            get {
                return ResourceManager.GetString("timesheets_overview_weekItem_date_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_weekItem_draftPill_label {
            get {
                return ResourceManager.GetString("timesheets_overview_weekItem_draftPill_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_weekItem_expansion_body_hoursNotProcessed_label {
            get {
                return ResourceManager.GetString("timesheets_overview_weekItem_expansion_body_hoursNotProcessed_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_weekItem_expansion_body_notYetSent_label {
            get {
                return ResourceManager.GetString("timesheets_overview_weekItem_expansion_body_notYetSent_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_weekItem_expansion_header_hoursNotProcessed_label {
            get {
                return ResourceManager.GetString("timesheets_overview_weekItem_expansion_header_hoursNotProcessed_label", resourceCulture);
            }
        }
        
        internal static string timesheets_overview_weekItem_expansion_header_notYetSent_label {
            get {
                return ResourceManager.GetString("timesheets_overview_weekItem_expansion_header_notYetSent_label", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_friday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_friday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_monday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_monday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_saturday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_saturday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_sunday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_sunday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_thursday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_thursday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_tuesday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_tuesday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekLabels_wednesday {
            get {
                return ResourceManager.GetString("timesheets_weekLabels_wednesday", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_confirmSend_body {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_confirmSend_body", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_confirmSend_cancel_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_confirmSend_cancel_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_confirmSend_confirm_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_confirmSend_confirm_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_confirmSend_title {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_confirmSend_title", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_unsavedChanges_body {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_unsavedChanges_body", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_unsavedChanges_cancel_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_unsavedChanges_cancel_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_unsavedChanges_discard_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_unsavedChanges_discard_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_unsavedChanges_save_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_unsavedChanges_save_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_dialog_unsavedChanges_title {
            get {
                return ResourceManager.GetString("timesheets_weekview_dialog_unsavedChanges_title", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_expansionPanel_header_label {
            get {
                return ResourceManager.GetString("timesheets_weekview_expansionPanel_header_label", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_notice_declarationDisabled_body {
            get {
                return ResourceManager.GetString("timesheets_weekview_notice_declarationDisabled_body", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_notice_prefilledForYou_body {
            get {
                return ResourceManager.GetString("timesheets_weekview_notice_prefilledForYou_body", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_notice_timeWriting_body {
            get {
                return ResourceManager.GetString("timesheets_weekview_notice_timeWriting_body", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_pageTitle_title {
            get {
                return ResourceManager.GetString("timesheets_weekview_pageTitle_title", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_save_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_save_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_send_action {
            get {
                return ResourceManager.GetString("timesheets_weekview_send_action", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_toast_positive_deleted {
            get {
                return ResourceManager.GetString("timesheets_weekview_toast_positive_deleted", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_toast_positive_save {
            get {
                return ResourceManager.GetString("timesheets_weekview_toast_positive_save", resourceCulture);
            }
        }
        
        internal static string timesheets_weekview_toast_positive_sent {
            get {
                return ResourceManager.GetString("timesheets_weekview_toast_positive_sent", resourceCulture);
            }
        }
        
        internal static string tokenexpired_title {
            get {
                return ResourceManager.GetString("tokenexpired_title", resourceCulture);
            }
        }
        
        internal static string tokenexpired_view_explanation {
            get {
                return ResourceManager.GetString("tokenexpired_view_explanation", resourceCulture);
            }
        }
        
        internal static string tokenexpired_view_title {
            get {
                return ResourceManager.GetString("tokenexpired_view_title", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_cancel {
            get {
                return ResourceManager.GetString("touchid_dialog_cancel", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_explanation {
            get {
                return ResourceManager.GetString("touchid_dialog_explanation", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_status_error {
            get {
                return ResourceManager.GetString("touchid_dialog_status_error", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_status_success {
            get {
                return ResourceManager.GetString("touchid_dialog_status_success", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_status_touch {
            get {
                return ResourceManager.GetString("touchid_dialog_status_touch", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_title {
            get {
                return ResourceManager.GetString("touchid_dialog_title", resourceCulture);
            }
        }
        
        internal static string touchid_dialog_tryagain {
            get {
                return ResourceManager.GetString("touchid_dialog_tryagain", resourceCulture);
            }
        }
        
        internal static string touchid_settings_category_touchid {
            get {
                return ResourceManager.GetString("touchid_settings_category_touchid", resourceCulture);
            }
        }
        
        internal static string touchid_settings_notavailable_message {
            get {
                return ResourceManager.GetString("touchid_settings_notavailable_message", resourceCulture);
            }
        }
        
        internal static string touchid_settings_touchid_disabled {
            get {
                return ResourceManager.GetString("touchid_settings_touchid_disabled", resourceCulture);
            }
        }
        
        internal static string touchid_settings_touchid_enabled {
            get {
                return ResourceManager.GetString("touchid_settings_touchid_enabled", resourceCulture);
            }
        }
        
        internal static string touchid_settings_touchid_subtitle {
            get {
                return ResourceManager.GetString("touchid_settings_touchid_subtitle", resourceCulture);
            }
        }
        
        internal static string touchidsettings_title {
            get {
                return ResourceManager.GetString("touchidsettings_title", resourceCulture);
            }
        }
        
        internal static string twitter_label {
            get {
                return ResourceManager.GetString("twitter_label", resourceCulture);
            }
        }
        
        internal static string unregister_confirm_text {
            get {
                return ResourceManager.GetString("unregister_confirm_text", resourceCulture);
            }
        }
        
        internal static string unregister_message {
            get {
                return ResourceManager.GetString("unregister_message", resourceCulture);
            }
        }
        
        internal static string unregister_message_with_faceid {
            get {
                return ResourceManager.GetString("unregister_message_with_faceid", resourceCulture);
            }
        }
        
        internal static string unregister_title {
            get {
                return ResourceManager.GetString("unregister_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_apply_button_action {
            get {
                return ResourceManager.GetString("vacancies_detail_apply_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_button_loading_action {
            get {
                return ResourceManager.GetString("vacancies_detail_button_loading_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_contact_title {
            get {
                return ResourceManager.GetString("vacancies_detail_contact_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_date_days {
            get {
                return ResourceManager.GetString("vacancies_detail_date_days", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_date_now {
            get {
                return ResourceManager.GetString("vacancies_detail_date_now", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_date_oneweek {
            get {
                return ResourceManager.GetString("vacancies_detail_date_oneweek", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_date_today {
            get {
                return ResourceManager.GetString("vacancies_detail_date_today", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_date_weeks {
            get {
                return ResourceManager.GetString("vacancies_detail_date_weeks", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_date_yesterday {
            get {
                return ResourceManager.GetString("vacancies_detail_date_yesterday", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_description_title {
            get {
                return ResourceManager.GetString("vacancies_detail_description_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_dialog_location_permission_body {
            get {
                return ResourceManager.GetString("vacancies_detail_dialog_location_permission_body", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_dialog_location_permission_button_accept_action {
            get {
                return ResourceManager.GetString("vacancies_detail_dialog_location_permission_button_accept_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_dialog_location_permission_title {
            get {
                return ResourceManager.GetString("vacancies_detail_dialog_location_permission_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_direct_apply_applied_button_action {
            get {
                return ResourceManager.GetString("vacancies_detail_direct_apply_applied_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_direct_apply_applied_on_button_action {
            get {
                return ResourceManager.GetString("vacancies_detail_direct_apply_applied_on_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_direct_apply_button_action {
            get {
                return ResourceManager.GetString("vacancies_detail_direct_apply_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_formattedtime_label {
            get {
                return ResourceManager.GetString("vacancies_detail_formattedtime_label", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_formattedtime_minandmax_label {
            get {
                return ResourceManager.GetString("vacancies_detail_formattedtime_minandmax_label", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_more_vacancies_body {
            get {
                return ResourceManager.GetString("vacancies_detail_more_vacancies_body", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_more_vacancies_button_action {
            get {
                return ResourceManager.GetString("vacancies_detail_more_vacancies_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_more_vacancies_title {
            get {
                return ResourceManager.GetString("vacancies_detail_more_vacancies_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_notavailable_label {
            get {
                return ResourceManager.GetString("vacancies_detail_notavailable_label", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_share_body {
            get {
                return ResourceManager.GetString("vacancies_detail_share_body", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_share_title {
            get {
                return ResourceManager.GetString("vacancies_detail_share_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_title {
            get {
                return ResourceManager.GetString("vacancies_detail_title", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_vacancy_notavailable_label {
            get {
                return ResourceManager.GetString("vacancies_detail_vacancy_notavailable_label", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_vacancy_showallvacancies_button_action {
            get {
                return ResourceManager.GetString("vacancies_detail_vacancy_showallvacancies_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_detail_vacancynumber_label {
            get {
                return ResourceManager.GetString("vacancies_detail_vacancynumber_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_error_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_error_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_error_label_already_applied_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_error_label_already_applied_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_error_label_already_applied_label_same_job_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_error_label_already_applied_label_same_job_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_headercontent_default {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_headercontent_default", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_motivation_hint_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_motivation_hint_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_motivation_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_motivation_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_motivation_previous_action {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_motivation_previous_action", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_phonenumber_errortext_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_phonenumber_errortext_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_phonenumber_hint_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_phonenumber_hint_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_phonenumber_label {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_phonenumber_label", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_sendbutton_action {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_sendbutton_action", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplyform_title {
            get {
                return ResourceManager.GetString("vacancies_directapplyform_title", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplypreviousmotivations_apply_action {
            get {
                return ResourceManager.GetString("vacancies_directapplypreviousmotivations_apply_action", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplypreviousmotivations_title {
            get {
                return ResourceManager.GetString("vacancies_directapplypreviousmotivations_title", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_searchmore_button_action {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_searchmore_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_thankyou_body1_body {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_thankyou_body1_body", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_thankyou_body2 {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_thankyou_body2", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_thankyou_body2_nothing_body {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_thankyou_body2_nothing_body", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_thankyou_body2_onlyemail_body {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_thankyou_body2_onlyemail_body", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_thankyou_body2_onlyphone_body {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_thankyou_body2_onlyphone_body", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_thankyou_title {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_thankyou_title", resourceCulture);
            }
        }
        
        internal static string vacancies_directapplythankyou_title {
            get {
                return ResourceManager.GetString("vacancies_directapplythankyou_title", resourceCulture);
            }
        }
        
        internal static string vacancies_item_date_label {
            get {
                return ResourceManager.GetString("vacancies_item_date_label", resourceCulture);
            }
        }
        
        internal static string vacancies_locationsearch_location_error {
            get {
                return ResourceManager.GetString("vacancies_locationsearch_location_error", resourceCulture);
            }
        }
        
        internal static string vacancies_locationsearch_location_hint_label {
            get {
                return ResourceManager.GetString("vacancies_locationsearch_location_hint_label", resourceCulture);
            }
        }
        
        internal static string vacancies_locationsearch_location_invalid_label {
            get {
                return ResourceManager.GetString("vacancies_locationsearch_location_invalid_label", resourceCulture);
            }
        }
        
        internal static string vacancies_locationsearch_title {
            get {
                return ResourceManager.GetString("vacancies_locationsearch_title", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_appliedon_label {
            get {
                return ResourceManager.GetString("vacancies_myapplications_appliedon_label", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_emptyview_button_action {
            get {
                return ResourceManager.GetString("vacancies_myapplications_emptyview_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_emptyview_explanation_label {
            get {
                return ResourceManager.GetString("vacancies_myapplications_emptyview_explanation_label", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_motivation_title {
            get {
                return ResourceManager.GetString("vacancies_myapplications_motivation_title", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_nodetails_label {
            get {
                return ResourceManager.GetString("vacancies_myapplications_nodetails_label", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_tab_title {
            get {
                return ResourceManager.GetString("vacancies_myapplications_tab_title", resourceCulture);
            }
        }
        
        internal static string vacancies_myapplications_viewmotivation_action {
            get {
                return ResourceManager.GetString("vacancies_myapplications_viewmotivation_action", resourceCulture);
            }
        }
        
        internal static string vacancies_noresults_body {
            get {
                return ResourceManager.GetString("vacancies_noresults_body", resourceCulture);
            }
        }
        
        internal static string vacancies_noresults_button {
            get {
                return ResourceManager.GetString("vacancies_noresults_button", resourceCulture);
            }
        }
        
        internal static string vacancies_noresults_title {
            get {
                return ResourceManager.GetString("vacancies_noresults_title", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_dialog_location_permission_body {
            get {
                return ResourceManager.GetString("vacancies_personalized_dialog_location_permission_body", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_dialog_location_permission_button_accept_action {
            get {
                return ResourceManager.GetString("vacancies_personalized_dialog_location_permission_button_accept_action", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_dialog_location_permission_title {
            get {
                return ResourceManager.GetString("vacancies_personalized_dialog_location_permission_title", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_emptyview_button_action {
            get {
                return ResourceManager.GetString("vacancies_personalized_emptyview_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_emptyview_label {
            get {
                return ResourceManager.GetString("vacancies_personalized_emptyview_label", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_tab_title {
            get {
                return ResourceManager.GetString("vacancies_personalized_tab_title", resourceCulture);
            }
        }
        
        internal static string vacancies_personalized_undotoast_label {
            get {
                return ResourceManager.GetString("vacancies_personalized_undotoast_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_button_loading_action {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_button_loading_action", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_button_text_action {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_button_text_action", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_extraoptions_button_text_action {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_extraoptions_button_text_action", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_distance_maximum_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_distance_maximum_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_distance_minimum_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_distance_minimum_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_hoursperweek_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_hoursperweek_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_hoursperweek_maximum_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_hoursperweek_maximum_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_hoursperweek_minimum_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_hoursperweek_minimum_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_radius_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_radius_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_filter_reset_action {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_filter_reset_action", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_lessoptions_button_text_action {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_lessoptions_button_text_action", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_location_error {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_location_error", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_location_hint_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_location_hint_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_location_invalid_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_location_invalid_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_search_hint_label {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_search_hint_label", resourceCulture);
            }
        }
        
        internal static string vacancies_refinedsearch_title {
            get {
                return ResourceManager.GetString("vacancies_refinedsearch_title", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_location_national_label {
            get {
                return ResourceManager.GetString("vacancies_resultitem_location_national_label", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_Day {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_Day", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_detail_Day {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_detail_Day", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_detail_Hour {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_detail_Hour", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_detail_Month {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_detail_Month", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_detail_Period {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_detail_Period", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_detail_Week {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_detail_Week", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_detail_Year {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_detail_Year", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_Hour {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_Hour", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_Month {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_Month", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_Period {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_Period", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_Week {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_Week", resourceCulture);
            }
        }
        
        internal static string vacancies_resultitem_salary_Year {
            get {
                return ResourceManager.GetString("vacancies_resultitem_salary_Year", resourceCulture);
            }
        }
    }
}
