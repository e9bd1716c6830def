namespace MeltaVo.Core.Messages {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Messages {
        
        internal static string vacancies_resultpage_emptyview_button_action {
            get {
                return ResourceManager.GetString("vacancies_resultpage_emptyview_button_action", resourceCulture);
            }
        }
        
        internal static string vacancies_resultpage_emptyview_loading_label {
            get {
                return ResourceManager.GetString("vacancies_resultpage_emptyview_loading_label", resourceCulture);
            }
        }
        
        internal static string vacancies_resultpage_emptyview_message_label {
            get {
                return ResourceManager.GetString("vacancies_resultpage_emptyview_message_label", resourceCulture);
            }
        }
        
        internal static string vacancies_resultpage_screentitle {
            get {
                return ResourceManager.GetString("vacancies_resultpage_screentitle", resourceCulture);
            }
        }
        
        internal static string vacancies_resultpage_tab_title {
            get {
                return ResourceManager.GetString("vacancies_resultpage_tab_title", resourceCulture);
            }
        }
        
        internal static string vacancies_savedvacancies_emptyview_button_text {
            get {
                return ResourceManager.GetString("vacancies_savedvacancies_emptyview_button_text", resourceCulture);
            }
        }
        
        internal static string vacancies_savedvacancies_emptyview_explanation_label {
            get {
                return ResourceManager.GetString("vacancies_savedvacancies_emptyview_explanation_label", resourceCulture);
            }
        }
        
        internal static string vacancies_savedvacancies_title {
            get {
                return ResourceManager.GetString("vacancies_savedvacancies_title", resourceCulture);
            }
        }
        
        internal static string vacancies_savedvacancies_undotoast_label {
            get {
                return ResourceManager.GetString("vacancies_savedvacancies_undotoast_label", resourceCulture);
            }
        }
        
        internal static string vacancies_tabbar_screentitle {
            get {
                return ResourceManager.GetString("vacancies_tabbar_screentitle", resourceCulture);
            }
        }

        internal static string vacancy_apply_loading_form {
            get {
                return ResourceManager.GetString("vacancy_apply_loading_form", resourceCulture);
            }
        }
        
        internal static string vacancy_apply_screen_title {
            get {
                return ResourceManager.GetString("vacancy_apply_screen_title", resourceCulture);
            }
        }
        
        internal static string vacancy_redirect_cancel_button {
            get {
                return ResourceManager.GetString("vacancy_redirect_cancel_button", resourceCulture);
            }
        }
        
        internal static string vacancy_redirect_description {
            get {
                return ResourceManager.GetString("vacancy_redirect_description", resourceCulture);
            }
        }

        internal static string verification_reregister_popup_confirm_text {
            get {
                return ResourceManager.GetString("verification_reregister_popup_confirm_text", resourceCulture);
            }
        }
        
        internal static string verification_reregister_popup_message {
            get {
                return ResourceManager.GetString("verification_reregister_popup_message", resourceCulture);
            }
        }
        
        internal static string verification_reregister_popup_title {
            get {
                return ResourceManager.GetString("verification_reregister_popup_title", resourceCulture);
            }
        }
        
        internal static string week {
            get {
                return ResourceManager.GetString("week", resourceCulture);
            }
        }
        
        internal static string whatsnewmodal_bodytext_0_body {
            get {
                return ResourceManager.GetString("whatsnewmodal_bodytext_0_body", resourceCulture);
            }
        }
        
        internal static string whatsnewmodal_button_0_action {
            get {
                return ResourceManager.GetString("whatsnewmodal_button_0_action", resourceCulture);
            }
        }
        
        internal static string whatsnewmodal_kicker_title {
            get {
                return ResourceManager.GetString("whatsnewmodal_kicker_title", resourceCulture);
            }
        }
        
        internal static string whatsnewmodal_titletext_0_title {
            get {
                return ResourceManager.GetString("whatsnewmodal_titletext_0_title", resourceCulture);
            }
        }
    }
}
