namespace MeltaVo.Core.Messages {
    
    
    internal partial class Messages {
        
        internal static string healthoverviewsubview_step_two_description_body {
            get {
                return ResourceManager.GetString("healthoverviewsubview_step_two_description_body", resourceCulture);
            }
        }
        
        internal static string healthoverviewsubview_step_two_title {
            get {
                return ResourceManager.GetString("healthoverviewsubview_step_two_title", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_datehint_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_datehint_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_datetitle_maternity_message_title {
            get {
                return ResourceManager.GetString("healthreportrecovery_datetitle_maternity_message_title", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_datetitle_sick_message_title {
            get {
                return ResourceManager.GetString("healthreportrecovery_datetitle_sick_message_title", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_information_dialog_cancel_action {
            get {
                return ResourceManager.GetString("healthreportrecovery_information_dialog_cancel_action", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_information_dialog_confirm_action {
            get {
                return ResourceManager.GetString("healthreportrecovery_information_dialog_confirm_action", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_screentitle_title {
            get {
                return ResourceManager.GetString("healthreportrecovery_screentitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_alreadyclosed_body_maternity_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_alreadyclosed_body_maternity_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_alreadyclosed_body_sick_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_alreadyclosed_body_sick_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_alreadyclosed_button_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_alreadyclosed_button_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_alreadyclosed_title_maternity_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_alreadyclosed_title_maternity_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_alreadyclosed_title_sick_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_alreadyclosed_title_sick_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_error_recoverydatebeforestart_maternity_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_error_recoverydatebeforestart_maternity_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_error_recoverydatebeforestart_sick_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_error_recoverydatebeforestart_sick_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_error_recoverydateinfuture_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_error_recoverydateinfuture_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_success_maternity_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_success_maternity_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_servicestatus_success_sick_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_servicestatus_success_sick_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_steptitle_maternity_message_title {
            get {
                return ResourceManager.GetString("healthreportrecovery_steptitle_maternity_message_title", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_steptitle_sick_message_title {
            get {
                return ResourceManager.GetString("healthreportrecovery_steptitle_sick_message_title", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_submitbutton_message_action {
            get {
                return ResourceManager.GetString("healthreportrecovery_submitbutton_message_action", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_timehint_message_label {
            get {
                return ResourceManager.GetString("healthreportrecovery_timehint_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportrecovery_timetitle_message_title {
            get {
                return ResourceManager.GetString("healthreportrecovery_timetitle_message_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_error_missing_bsn_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_error_missing_bsn_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_error_overlap_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_error_overlap_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_error_recoverydate_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_error_recoverydate_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_error_startdatefuture_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_error_startdatefuture_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_error_startdatepast_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_error_startdatepast_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_error_time_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_error_time_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_conditiontext_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_conditiontext_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_conditiontitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_conditiontitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_continue_action {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_continue_action", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_dialog_cancel_action {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_dialog_cancel_action", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_dialog_confirm_action {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_dialog_confirm_action", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_firstdatehint_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_firstdatehint_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_firstdatetitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_firstdatetitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_phonehint_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_phonehint_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_phonetitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_phonetitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_recoverydatehint_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_recoverydatehint_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_recoverydatetitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_recoverydatetitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_steptitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_steptitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_timehint_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_timehint_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_timetitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_timetitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_typehint_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_typehint_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_information_typetitle_title {
            get {
                return ResourceManager.GetString("healthreportsickstepone_information_typetitle_title", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_success_maternity_message_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_success_maternity_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_success_sick_message_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_success_sick_message_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_type_illness_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_type_illness_label", resourceCulture);
            }
        }
        
        internal static string healthreportsickstepone_type_pregnant_label {
            get {
                return ResourceManager.GetString("healthreportsickstepone_type_pregnant_label", resourceCulture);
            }
        }
        
        internal static string healthreportsicksteptwo_explanation_body {
            get {
                return ResourceManager.GetString("healthreportsicksteptwo_explanation_body", resourceCulture);
            }
        }
        
        internal static string healthreportsicksteptwo_explanation_continue_action {
            get {
                return ResourceManager.GetString("healthreportsicksteptwo_explanation_continue_action", resourceCulture);
            }
        }
        
        internal static string healthreportsicksteptwo_explanation_title {
            get {
                return ResourceManager.GetString("healthreportsicksteptwo_explanation_title", resourceCulture);
            }
        }
        
        internal static string healthreportsicktabbar_title {
            get {
                return ResourceManager.GetString("healthreportsicktabbar_title", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_amountlabel_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_amountlabel_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_approximately_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_approximately_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_hour_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_hour_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_hourslabel_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_hourslabel_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_moreinfo_explanation_amount_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_moreinfo_explanation_amount_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_moreinfo_explanation_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_moreinfo_explanation_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_moreinfo_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_moreinfo_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_card_referencedate_message {
            get {
                return ResourceManager.GetString("holidaybalance_card_referencedate_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_loadingdata_message {
            get {
                return ResourceManager.GetString("holidaybalance_loadingdata_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_noholidaybalances_message {
            get {
                return ResourceManager.GetString("holidaybalance_noholidaybalances_message", resourceCulture);
            }
        }
        
        internal static string holidaybalance_not_available_explanation_text {
            get {
                return ResourceManager.GetString("holidaybalance_not_available_explanation_text", resourceCulture);
            }
        }
        
        internal static string holidaybalance_title {
            get {
                return ResourceManager.GetString("holidaybalance_title", resourceCulture);
            }
        }
        
        internal static string home_actions_removetour_confirminfo_message {
            get {
                return ResourceManager.GetString("home_actions_removetour_confirminfo_message", resourceCulture);
            }
        }
        
        internal static string home_hidemessage_text {
            get {
                return ResourceManager.GetString("home_hidemessage_text", resourceCulture);
            }
        }
        
        internal static string home_message_christmas_bodytext {
            get {
                return ResourceManager.GetString("home_message_christmas_bodytext", resourceCulture);
            }
        }
        
        internal static string home_message_christmas_navigate_text {
            get {
                return ResourceManager.GetString("home_message_christmas_navigate_text", resourceCulture);
            }
        }
        
        internal static string home_message_christmas_title {
            get {
                return ResourceManager.GetString("home_message_christmas_title", resourceCulture);
            }
        }
        
        internal static string home_message_createaccount_body {
            get {
                return ResourceManager.GetString("home_message_createaccount_body", resourceCulture);
            }
        }
        
        internal static string home_message_createaccount_loginaction {
            get {
                return ResourceManager.GetString("home_message_createaccount_loginaction", resourceCulture);
            }
        }
        
        internal static string home_message_createaccount_navigateaction {
            get {
                return ResourceManager.GetString("home_message_createaccount_navigateaction", resourceCulture);
            }
        }
        
        internal static string home_message_createaccount_title {
            get {
                return ResourceManager.GetString("home_message_createaccount_title", resourceCulture);
            }
        }
        
        internal static string home_message_goregistrationapprovedhome_body {
            get {
                return ResourceManager.GetString("home_message_goregistrationapprovedhome_body", resourceCulture);
            }
        }
        
        internal static string home_message_goregistrationapprovedhome_navigateaction {
            get {
                return ResourceManager.GetString("home_message_goregistrationapprovedhome_navigateaction", resourceCulture);
            }
        }
        
        internal static string home_message_goregistrationapprovedhome_title {
            get {
                return ResourceManager.GetString("home_message_goregistrationapprovedhome_title", resourceCulture);
            }
        }
        
        internal static string home_message_goregistrationrejectedhome_body {
            get {
                return ResourceManager.GetString("home_message_goregistrationrejectedhome_body", resourceCulture);
            }
        }
        
        internal static string home_message_goregistrationrejectedhome_title {
            get {
                return ResourceManager.GetString("home_message_goregistrationrejectedhome_title", resourceCulture);
            }
        }
        
        internal static string home_message_gowait_body {
            get {
                return ResourceManager.GetString("home_message_gowait_body", resourceCulture);
            }
        }
        
        internal static string home_message_gowait_title {
            get {
                return ResourceManager.GetString("home_message_gowait_title", resourceCulture);
            }
        }
        
        internal static string home_message_schedule_body {
            get {
                return ResourceManager.GetString("home_message_schedule_body", resourceCulture);
            }
        }
        
        internal static string home_message_schedule_navigateaction {
            get {
                return ResourceManager.GetString("home_message_schedule_navigateaction", resourceCulture);
            }
        }
        
        internal static string home_message_schedule_title {
            get {
                return ResourceManager.GetString("home_message_schedule_title", resourceCulture);
            }
        }
        
        internal static string home_message_shortcuts_title {
            get {
                return ResourceManager.GetString("home_message_shortcuts_title", resourceCulture);
            }
        }
        
        internal static string home_message_sinterklaas_bodytext {
            get {
                return ResourceManager.GetString("home_message_sinterklaas_bodytext", resourceCulture);
            }
        }
        
        internal static string home_message_sinterklaas_navigate_text {
            get {
                return ResourceManager.GetString("home_message_sinterklaas_navigate_text", resourceCulture);
            }
        }
        
        internal static string home_message_sinterklaas_title {
            get {
                return ResourceManager.GetString("home_message_sinterklaas_title", resourceCulture);
            }
        }
        
        internal static string home_message_tour_bodytext {
            get {
                return ResourceManager.GetString("home_message_tour_bodytext", resourceCulture);
            }
        }
        
        internal static string home_message_tour_navigate_text {
            get {
                return ResourceManager.GetString("home_message_tour_navigate_text", resourceCulture);
            }
        }
        
        internal static string home_message_tour_title {
            get {
                return ResourceManager.GetString("home_message_tour_title", resourceCulture);
            }
        }
        
        internal static string home_message_vacancy_body {
            get {
                return ResourceManager.GetString("home_message_vacancy_body", resourceCulture);
            }
        }
        
        internal static string home_message_vacancy_navigateaction {
            get {
                return ResourceManager.GetString("home_message_vacancy_navigateaction", resourceCulture);
            }
        }
        
        internal static string home_message_vacancy_title {
            get {
                return ResourceManager.GetString("home_message_vacancy_title", resourceCulture);
            }
        }
        
        internal static string home_welcome_message {
            get {
                return ResourceManager.GetString("home_welcome_message", resourceCulture);
            }
        }
        
        internal static string ikbbmc_button_action {
            get {
                return ResourceManager.GetString("ikbbmc_button_action", resourceCulture);
            }
        }
        
        internal static string ikbbmc_explanation_body {
            get {
                return ResourceManager.GetString("ikbbmc_explanation_body", resourceCulture);
            }
        }
        
        internal static string ikbbmc_screentitle {
            get {
                return ResourceManager.GetString("ikbbmc_screentitle", resourceCulture);
            }
        }
        
        internal static string inbox_button_markasread_text {
            get {
                return ResourceManager.GetString("inbox_button_markasread_text", resourceCulture);
            }
        }
        
        internal static string inbox_button_markasunread_text {
            get {
                return ResourceManager.GetString("inbox_button_markasunread_text", resourceCulture);
            }
        }
        
        internal static string inbox_delete_button_text {
            get {
                return ResourceManager.GetString("inbox_delete_button_text", resourceCulture);
            }
        }
        
        internal static string inbox_detail_navigate_schedule_text {
            get {
                return ResourceManager.GetString("inbox_detail_navigate_schedule_text", resourceCulture);
            }
        }
        
        internal static string inbox_details_replybutton_text {
            get {
                return ResourceManager.GetString("inbox_details_replybutton_text", resourceCulture);
            }
        }
        
        internal static string inbox_details_title {
            get {
                return ResourceManager.GetString("inbox_details_title", resourceCulture);
            }
        }
        
        internal static string inbox_message_deleted_text {
            get {
                return ResourceManager.GetString("inbox_message_deleted_text", resourceCulture);
            }
        }
        
        internal static string inbox_message_loadingmore_text {
            get {
                return ResourceManager.GetString("inbox_message_loadingmore_text", resourceCulture);
            }
        }
        
        internal static string inbox_message_multideleted_text {
            get {
                return ResourceManager.GetString("inbox_message_multideleted_text", resourceCulture);
            }
        }
        
        internal static string inbox_message_undo_deletion_text {
            get {
                return ResourceManager.GetString("inbox_message_undo_deletion_text", resourceCulture);
            }
        }
        
        internal static string inbox_no_message_found_text {
            get {
                return ResourceManager.GetString("inbox_no_message_found_text", resourceCulture);
            }
        }
        
        internal static string inbox_nopreviousmessages_text {
            get {
                return ResourceManager.GetString("inbox_nopreviousmessages_text", resourceCulture);
            }
        }
        
        internal static string inbox_swiperight_text {
            get {
                return ResourceManager.GetString("inbox_swiperight_text", resourceCulture);
            }
        }
        
        internal static string inbox_tabbar_general_tabtitle {
            get {
                return ResourceManager.GetString("inbox_tabbar_general_tabtitle", resourceCulture);
            }
        }
        
        internal static string inbox_tabbar_planning_tabtitle {
            get {
                return ResourceManager.GetString("inbox_tabbar_planning_tabtitle", resourceCulture);
            }
        }
        
        internal static string inbox_tabbar_tutorial_button_1_text {
            get {
                return ResourceManager.GetString("inbox_tabbar_tutorial_button_1_text", resourceCulture);
            }
        }
        
        internal static string inbox_tabbar_tutorial_button_2_text {
            get {
                return ResourceManager.GetString("inbox_tabbar_tutorial_button_2_text", resourceCulture);
            }
        }
        
        internal static string inbox_tabbar_tutorial_explanation_1_text {
            get {
                return ResourceManager.GetString("inbox_tabbar_tutorial_explanation_1_text", resourceCulture);
            }
        }
        
        internal static string inbox_tabbar_tutorial_explanation_2_text {
            get {
                return ResourceManager.GetString("inbox_tabbar_tutorial_explanation_2_text", resourceCulture);
            }
        }
        
        internal static string inbox_title {
            get {
                return ResourceManager.GetString("inbox_title", resourceCulture);
            }
        }
        
        internal static string inbox_title_selected_text {
            get {
                return ResourceManager.GetString("inbox_title_selected_text", resourceCulture);
            }
        }
        
        internal static string inbox_tutorialoverlay_button_text {
            get {
                return ResourceManager.GetString("inbox_tutorialoverlay_button_text", resourceCulture);
            }
        }
        
        internal static string inbox_tutorialoverlay_explanation_text {
            get {
                return ResourceManager.GetString("inbox_tutorialoverlay_explanation_text", resourceCulture);
            }
        }
        
        internal static string language_Dutch_text {
            get {
                return ResourceManager.GetString("language_Dutch_text", resourceCulture);
            }
        }
        
        internal static string language_English_text {
            get {
                return ResourceManager.GetString("language_English_text", resourceCulture);
            }
        }
        
        internal static string language_Polish_text {
            get {
                return ResourceManager.GetString("language_Polish_text", resourceCulture);
            }
        }
        
        internal static string language_selection_confirm_text {
            get {
                return ResourceManager.GetString("language_selection_confirm_text", resourceCulture);
            }
        }
        
        internal static string language_selection_message {
            get {
                return ResourceManager.GetString("language_selection_message", resourceCulture);
            }
        }
        
        internal static string language_selection_title {
            get {
                return ResourceManager.GetString("language_selection_title", resourceCulture);
            }
        }
        
        internal static string languageselection_button_dutch_action {
            get {
                return ResourceManager.GetString("languageselection_button_dutch_action", resourceCulture);
            }
        }
        
        internal static string languageselection_button_english_action {
            get {
                return ResourceManager.GetString("languageselection_button_english_action", resourceCulture);
            }
        }
        
        internal static string languageselection_button_polish_action {
            get {
                return ResourceManager.GetString("languageselection_button_polish_action", resourceCulture);
            }
        }
        
        internal static string languageselection_dutch_title {
            get {
                return ResourceManager.GetString("languageselection_dutch_title", resourceCulture);
            }
        }
        
        internal static string languageselection_english_title {
            get {
                return ResourceManager.GetString("languageselection_english_title", resourceCulture);
            }
        }
        
        internal static string languageselection_option_dutch_label {
            get {
                return ResourceManager.GetString("languageselection_option_dutch_label", resourceCulture);
            }
        }
        
        internal static string languageselection_option_english_label {
            get {
                return ResourceManager.GetString("languageselection_option_english_label", resourceCulture);
            }
        }
        
        internal static string languageselection_option_polish_label {
            get {
                return ResourceManager.GetString("languageselection_option_polish_label", resourceCulture);
            }
        }
        
        internal static string languageselection_polish_title {
            get {
                return ResourceManager.GetString("languageselection_polish_title", resourceCulture);
            }
        }
        
        internal static string leavebmc_button_action {
            get {
                return ResourceManager.GetString("leavebmc_button_action", resourceCulture);
            }
        }
        
        internal static string leavebmc_explanation_body {
            get {
                return ResourceManager.GetString("leavebmc_explanation_body", resourceCulture);
            }
        }
        
        internal static string leavebmc_screentitle {
            get {
                return ResourceManager.GetString("leavebmc_screentitle", resourceCulture);
            }
        }
        
        internal static string linkedin_label {
            get {
                return ResourceManager.GetString("linkedin_label", resourceCulture);
            }
        }
        
        internal static string login_agreeterms_message {
            get {
                return ResourceManager.GetString("login_agreeterms_message", resourceCulture);
            }
        }
        
        internal static string login_button_forget_action {
            get {
                return ResourceManager.GetString("login_button_forget_action", resourceCulture);
            }
        }
        
        internal static string login_button_submit_action {
            get {
                return ResourceManager.GetString("login_button_submit_action", resourceCulture);
            }
        }
        
        internal static string login_button_submit_error_label {
            get {
                return ResourceManager.GetString("login_button_submit_error_label", resourceCulture);
            }
        }
        
        internal static string login_inputfield_password_hint_label {
            get {
                return ResourceManager.GetString("login_inputfield_password_hint_label", resourceCulture);
            }
        }
        
        internal static string login_inputfield_username_hint_label {
            get {
                return ResourceManager.GetString("login_inputfield_username_hint_label", resourceCulture);
            }
        }
        
        internal static string login_title {
            get {
                return ResourceManager.GetString("login_title", resourceCulture);
            }
        }
        
        internal static string main_app_name {
            get {
                return ResourceManager.GetString("main_app_name", resourceCulture);
            }
        }
        
        internal static string main_flyoutmenu_anonymous_accountcreation_action {
            get {
                return ResourceManager.GetString("main_flyoutmenu_anonymous_accountcreation_action", resourceCulture);
            }
        }
        
        internal static string main_flyoutmenu_anonymous_body {
            get {
                return ResourceManager.GetString("main_flyoutmenu_anonymous_body", resourceCulture);
            }
        }
        
        internal static string main_flyoutmenu_anonymous_login_action {
            get {
                return ResourceManager.GetString("main_flyoutmenu_anonymous_login_action", resourceCulture);
            }
        }
        
        internal static string main_flyoutmenu_anonymous_title {
            get {
                return ResourceManager.GetString("main_flyoutmenu_anonymous_title", resourceCulture);
            }
        }
        
        internal static string main_jobrating_popup_titlelabel_text {
            get {
                return ResourceManager.GetString("main_jobrating_popup_titlelabel_text", resourceCulture);
            }
        }
        
        internal static string main_tabitem_home_action {
            get {
                return ResourceManager.GetString("main_tabitem_home_action", resourceCulture);
            }
        }
        
        internal static string main_tabitem_inbox_action {
            get {
                return ResourceManager.GetString("main_tabitem_inbox_action", resourceCulture);
            }
        }
        
        internal static string main_tabitem_menu_action {
            get {
                return ResourceManager.GetString("main_tabitem_menu_action", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityApproved_actionText {
            get {
                return ResourceManager.GetString("message_AvailabilityApproved_actionText", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityApproved_messageText {
            get {
                return ResourceManager.GetString("message_AvailabilityApproved_messageText", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityApproved_messageTitle {
            get {
                return ResourceManager.GetString("message_AvailabilityApproved_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityRejected_actionText {
            get {
                return ResourceManager.GetString("message_AvailabilityRejected_actionText", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityRejected_messageTitle {
            get {
                return ResourceManager.GetString("message_AvailabilityRejected_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityRequest_messageTitle {
            get {
                return ResourceManager.GetString("message_AvailabilityRequest_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityRequestForCapacityCheck_actionText {
            get {
                return ResourceManager.GetString("message_AvailabilityRequestForCapacityCheck_actionText", resourceCulture);
            }
        }
        
        internal static string message_AvailabilityRequestForCapacityCheck_messageTitle {
            get {
                return ResourceManager.GetString("message_AvailabilityRequestForCapacityCheck_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_AvailDeviatedNotAvailableApproved_actionText {
            get {
                return ResourceManager.GetString("message_AvailDeviatedNotAvailableApproved_actionText", resourceCulture);
            }
        }
        
        internal static string message_AvailDeviatedNotAvailableApproved_messageText {
            get {
                return ResourceManager.GetString("message_AvailDeviatedNotAvailableApproved_messageText", resourceCulture);
            }
        }
        
        internal static string message_AvailDeviatedNotAvailableApproved_messageTitle {
            get {
                return ResourceManager.GetString("message_AvailDeviatedNotAvailableApproved_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_AvailDeviatedNotAvailableRejected_actionText {
            get {
                return ResourceManager.GetString("message_AvailDeviatedNotAvailableRejected_actionText", resourceCulture);
            }
        }
        
        internal static string message_AvailDeviatedNotAvailableRejected_messageTitle {
            get {
                return ResourceManager.GetString("message_AvailDeviatedNotAvailableRejected_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_CallUpCancelled_actionText {
            get {
                return ResourceManager.GetString("message_CallUpCancelled_actionText", resourceCulture);
            }
        }
        
        internal static string message_CallUpChanged_actionText {
            get {
                return ResourceManager.GetString("message_CallUpChanged_actionText", resourceCulture);
            }
        }
        
        internal static string message_CallUpNew_actionText {
            get {
                return ResourceManager.GetString("message_CallUpNew_actionText", resourceCulture);
            }
        }
        
        internal static string message_current_week_text {
            get {
                return ResourceManager.GetString("message_current_week_text", resourceCulture);
            }
        }
        
        internal static string message_EmployeeAvailabilityRequest_messageTitle {
            get {
                return ResourceManager.GetString("message_EmployeeAvailabilityRequest_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_EmployeeChangedEndTime_actionText {
            get {
                return ResourceManager.GetString("message_EmployeeChangedEndTime_actionText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeChangedEndTime_messageText {
            get {
                return ResourceManager.GetString("message_EmployeeChangedEndTime_messageText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeChangedEndTime_messageTitle {
            get {
                return ResourceManager.GetString("message_EmployeeChangedEndTime_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_EmployeeChangedStartTime_actionText {
            get {
                return ResourceManager.GetString("message_EmployeeChangedStartTime_actionText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeChangedStartTime_messageText {
            get {
                return ResourceManager.GetString("message_EmployeeChangedStartTime_messageText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeChangedStartTime_messageTitle {
            get {
                return ResourceManager.GetString("message_EmployeeChangedStartTime_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_EmployeeInfoSharingPolicyChanged_messageText {
            get {
                return ResourceManager.GetString("message_EmployeeInfoSharingPolicyChanged_messageText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeInfoSharingPolicyChanged_messageTitle {
            get {
                return ResourceManager.GetString("message_EmployeeInfoSharingPolicyChanged_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_EmployeeNewRosterReady_actionText {
            get {
                return ResourceManager.GetString("message_EmployeeNewRosterReady_actionText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeNewRosterReady_messageText {
            get {
                return ResourceManager.GetString("message_EmployeeNewRosterReady_messageText", resourceCulture);
            }
        }
        
        internal static string message_EmployeeNewRosterReady_messageTitle {
            get {
                return ResourceManager.GetString("message_EmployeeNewRosterReady_messageTitle", resourceCulture);
            }
        }
        
        internal static string message_EmployeeRecoveryTooLateCalled_messageTitle {
            get {
                return ResourceManager.GetString("message_EmployeeRecoveryTooLateCalled_messageTitle", resourceCulture);
            }
        }
    }
}
