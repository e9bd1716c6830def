namespace MeltaVo.Core.Messages {
    internal partial class Messages {
        
        internal static string onboarding_lbv_date_body {
            get {
                return ResourceManager.GetString("onboarding_lbv_date_body", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_date_button_next_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_date_button_next_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_date_dialog_cancel_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_date_dialog_cancel_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_date_dialog_confirm_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_date_dialog_confirm_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_date_picker_error_label {
            get {
                return ResourceManager.GetString("onboarding_lbv_date_picker_error_label", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_date_picker_hint_label {
            get {
                return ResourceManager.GetString("onboarding_lbv_date_picker_hint_label", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_introduction_body {
            get {
                return ResourceManager.GetString("onboarding_lbv_introduction_body", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_introduction_button_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_introduction_button_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_introduction_moreinfo_label {
            get {
                return ResourceManager.GetString("onboarding_lbv_introduction_moreinfo_label", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_introduction_moreinfo_link {
            get {
                return ResourceManager.GetString("onboarding_lbv_introduction_moreinfo_link", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_introduction_title {
            get {
                return ResourceManager.GetString("onboarding_lbv_introduction_title", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_multiple_active_body {
            get {
                return ResourceManager.GetString("onboarding_lbv_multiple_active_body", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_multiple_active_button_no_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_multiple_active_button_no_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_multiple_active_button_yes_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_multiple_active_button_yes_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_multiple_active_title {
            get {
                return ResourceManager.GetString("onboarding_lbv_multiple_active_title", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_otheremployer_applied_body {
            get {
                return ResourceManager.GetString("onboarding_lbv_otheremployer_applied_body", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_otheremployer_applied_button_no_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_otheremployer_applied_button_no_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_otheremployer_applied_button_yes_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_otheremployer_applied_button_yes_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_otheremployer_body {
            get {
                return ResourceManager.GetString("onboarding_lbv_otheremployer_body", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_otheremployer_button_no_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_otheremployer_button_no_action", resourceCulture);
            }
        }
        
        internal static string onboarding_lbv_otheremployer_button_yes_action {
            get {
                return ResourceManager.GetString("onboarding_lbv_otheremployer_button_yes_action", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_close_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_close_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_close_cancel {
            get {
                return ResourceManager.GetString("onboarding_online_administration_close_cancel", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_close_confirm {
            get {
                return ResourceManager.GetString("onboarding_online_administration_close_confirm", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_idin_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_idin_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_MatchingInvalid_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_MatchingInvalid_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_MatchingInvalid_office_fallback_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_MatchingInvalid_office_fallback_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_MatchingInvalid_otp_fallback_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_MatchingInvalid_otp_fallback_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_MatchingInvalid_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_MatchingInvalid_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_MinimalAgeInvalid_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_MinimalAgeInvalid_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_MinimalAgeInvalid_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_MinimalAgeInvalid_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_office_fallback_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_office_fallback_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_SigningExpired_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_SigningExpired_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_SigningFailed_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_SigningFailed_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_sms_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_sms_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_error_Unknown_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_error_Unknown_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_header_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_header_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_lbv_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_lbv_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_lbv_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_lbv_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_minimalageinvalid_second_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_minimalageinvalid_second_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_minimalageinvalid_second_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_minimalageinvalid_second_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_no_error_otp_fallback_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_no_error_otp_fallback_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_personalinformation_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_personalinformation_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_personalinformation_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_personalinformation_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_secondbutton_appointment_action {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_secondbutton_appointment_action", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_secondbutton_sms_action {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_secondbutton_sms_action", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_sign_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_sign_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_sign_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_sign_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_verify_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_verify_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_verify_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_verify_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_vud_body {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_vud_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_administration_timeline_vud_title {
            get {
                return ResourceManager.GetString("onboarding_online_administration_timeline_vud_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_dialog_close_title {
            get {
                return ResourceManager.GetString("onboarding_online_dialog_close_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_close_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_close_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_close_cancel {
            get {
                return ResourceManager.GetString("onboarding_online_identification_close_cancel", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_close_confirm {
            get {
                return ResourceManager.GetString("onboarding_online_identification_close_confirm", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_filerequirement_error_filetoobig_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_filerequirement_error_filetoobig_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_filerequirement_error_filetoosmall_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_filerequirement_error_filetoosmall_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_filerequirement_error_invalidmimetype_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_filerequirement_error_invalidmimetype_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_identitycard_text {
            get {
                return ResourceManager.GetString("onboarding_online_identification_identitycard_text", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_passport_text {
            get {
                return ResourceManager.GetString("onboarding_online_identification_passport_text", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_FrontBackMismatch_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_FrontBackMismatch_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_FrontBackMismatch_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_FrontBackMismatch_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_IdDocumentQuality_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_IdDocumentQuality_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_IdDocumentQuality_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_IdDocumentQuality_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_InvalidIdDocument_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_InvalidIdDocument_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_InvalidIdDocument_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_InvalidIdDocument_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_SelfieMismatch_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_SelfieMismatch_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_SelfieMismatch_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_SelfieMismatch_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_SelfieQuality_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_SelfieQuality_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_SelfieQuality_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_SelfieQuality_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_SocialSecurityNumberMismatch_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_SocialSecurityNumberMismatch_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_SocialSecurityNumberMismatch_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_SocialSecurityNumberMismatch_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_UnknownError_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_UnknownError_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_UnknownError_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_UnknownError_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_UnknownIdDocument_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_UnknownIdDocument_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_error_UnknownIdDocument_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_error_UnknownIdDocument_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_finish_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_finish_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_finish_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_finish_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_header_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_header_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_uploadidentity_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_uploadidentity_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_uploadidentity_body_verify {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_uploadidentity_body_verify", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_uploadidentity_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_uploadidentity_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_uploadselfie_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_uploadselfie_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_uploadselfie_body_verify {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_uploadselfie_body_verify", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_uploadselfie_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_uploadselfie_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_verify_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_verify_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_verify_body_notification {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_verify_body_notification", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_verify_body_tip {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_verify_body_tip", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_timeline_verify_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_timeline_verify_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_camera_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_camera_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_camera_warning_horizontal {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_camera_warning_horizontal", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_camera_warning_vertical {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_camera_warning_vertical", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_explain_body_identitycard {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_explain_body_identitycard", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_explain_body_passport {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_explain_body_passport", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_explain_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_explain_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_review_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_review_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_review_button_no {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_review_button_no", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_review_button_yes {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_review_button_yes", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_review_example_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_review_example_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_back_review_photo_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_back_review_photo_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_camera_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_camera_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_camera_warning {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_camera_warning", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_camera_notsupported {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_camera_notsupported", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_permission_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_permission_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_permission_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_permission_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_permission_notgranted {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_permission_notgranted", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_explain_permission_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_explain_permission_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_review_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_review_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_review_button_no {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_review_button_no", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_review_button_yes {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_review_button_yes", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_review_example_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_review_example_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_front_review_photo_label {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_front_review_photo_label", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_helptext_action {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_helptext_action", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_button_no {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_button_no", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_button_yes {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_button_yes", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_dialog_no_back {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_dialog_no_back", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_dialog_no_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_dialog_no_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_dialog_no_cancel {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_dialog_no_cancel", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_dialog_no_confirm {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_dialog_no_confirm", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_nearby_dialog_no_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_nearby_dialog_no_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_ownership_dialog_no_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_ownership_dialog_no_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_ownership_dialog_no_confirm {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_ownership_dialog_no_confirm", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_ownership_dialog_no_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_ownership_dialog_no_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selectdocument_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selectdocument_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selectdocument_change_country_action {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selectdocument_change_country_action", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selectdocument_next_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selectdocument_next_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selectdocument_option_identitycard {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selectdocument_option_identitycard", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selectdocument_option_password {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selectdocument_option_password", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selectdocument_second_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selectdocument_second_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_camera_tip {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_camera_tip", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_camera_notsupported {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_camera_notsupported", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_one_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_one_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_one_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_one_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_one_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_one_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_permission_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_permission_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_permission_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_permission_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_permission_notgranted {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_permission_notgranted", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_permission_title {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_permission_title", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_two_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_two_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_explain_two_button {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_explain_two_button", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_review_body {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_review_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_review_button_no {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_review_button_no", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_review_button_yes {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_review_button_yes", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_review_example {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_review_example", resourceCulture);
            }
        }
        
        internal static string onboarding_online_identification_uploadidentity_selfie_review_photo {
            get {
                return ResourceManager.GetString("onboarding_online_identification_uploadidentity_selfie_review_photo", resourceCulture);
            }
        }
        
        internal static string onboarding_online_preboarding_close_body {
            get {
                return ResourceManager.GetString("onboarding_online_preboarding_close_body", resourceCulture);
            }
        }
        
        internal static string onboarding_online_preboarding_close_cancel {
            get {
                return ResourceManager.GetString("onboarding_online_preboarding_close_cancel", resourceCulture);
            }
        }
        
        internal static string onboarding_online_preboarding_close_confirm {
            get {
                return ResourceManager.GetString("onboarding_online_preboarding_close_confirm", resourceCulture);
            }
        }
        
        internal static string onboarding_online_timeline_start_button_action {
            get {
                return ResourceManager.GetString("onboarding_online_timeline_start_button_action", resourceCulture);
            }
        }
        
        internal static string onboarding_online_timeline_start_idin_button_action {
            get {
                return ResourceManager.GetString("onboarding_online_timeline_start_idin_button_action", resourceCulture);
            }
        }
    }
}
