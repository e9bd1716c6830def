/*
 * Supplies strings by key: every property here is a static, read-only getter that passes its own
 * name as a string literal, along with resourceCulture, to ResourceManager.GetString, and returns
 * whatever comes back. No property stores or changes state, so the only thing they share is the
 * class-level ResourceManager and resourceCulture they all read. Callers can read the properties
 * in any order and any number of times. Each read repeats the lookup with the culture current at
 * that moment, so a change to resourceCulture shows up on the next read of any property.
 */
namespace MeltaVo.Core.Messages {
    internal partial class Messages {
        
        /// <summary>
        /// Every getter in the class follows the same shape. It reads ResourceManager and
        /// resourceCulture at call time, calls GetString once with a fixed key and returns the
        /// result directly. Nothing is cached in the property, and no null or empty check is
        /// applied. A missing entry, or any other value GetString yields, reaches the caller
        /// exactly as produced.
        /// </summary>
        internal static string settingsaccount_phone_number {
            get {
                // The quoted key, not the property name, decides which entry is read. The compiler
                // checks only that this is a string, not that an entry with this key exists.
                // Editing the literal compiles fine but can make the lookup miss, while renaming
                // only the property keeps the same entry.
                return ResourceManager.GetString("settingsaccount_phone_number", resourceCulture);
            }
        }
        
        /// <summary>
        /// The unqualified ResourceManager and resourceCulture in a static getter can only bind to
        /// static members. One culture setting is therefore shared by every caller of every
        /// property in the class, rather than held per instance or per screen.
        /// </summary>
        internal static string settingsaccount_user {
            get {
                return ResourceManager.GetString("settingsaccount_user", resourceCulture);
            }
        }
        
        internal static string settingsaccount_username {
            get {
                return ResourceManager.GetString("settingsaccount_username", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys in this block begin with the settingsgo_ prefix and end in suffixes such as
        /// _action, _body, _label or _title. These pieces are just characters in one key passed to
        /// one GetString call, not separate lookups combined at run time.
        /// </summary>
        internal static string settingsgo_activate_action {
            get {
                return ResourceManager.GetString("settingsgo_activate_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_activate_body {
            get {
                return ResourceManager.GetString("settingsgo_activate_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The doubled "body_body" ending is part of the key as written. Normalising it to a single
        /// "body" here would point the getter at a different entry.
        /// </summary>
        internal static string settingsgo_activation_popup_body_body {
            get {
                return ResourceManager.GetString("settingsgo_activation_popup_body_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the next one, settingsgo_activation_popup_button_findjobs_action, differ
        /// only in the middle segment. Each is its own entry and its own lookup, and choosing
        /// between them is left to the caller.
        /// </summary>
        internal static string settingsgo_activation_popup_button_close_action {
            get {
                return ResourceManager.GetString("settingsgo_activation_popup_button_close_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_activation_popup_button_findjobs_action {
            get {
                return ResourceManager.GetString("settingsgo_activation_popup_button_findjobs_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_activation_popup_title {
            get {
                return ResourceManager.GetString("settingsgo_activation_popup_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four settingsgo_category_*_label getters (location, others, skills, workprofile) are
        /// independent. Nothing in this class groups them, orders them or returns them as a set, so
        /// any list built from them is assembled by whoever reads them.
        /// </summary>
        internal static string settingsgo_category_location_label {
            get {
                return ResourceManager.GetString("settingsgo_category_location_label", resourceCulture);
            }
        }
        
        internal static string settingsgo_category_others_label {
            get {
                return ResourceManager.GetString("settingsgo_category_others_label", resourceCulture);
            }
        }
        
        internal static string settingsgo_category_skills_label {
            get {
                return ResourceManager.GetString("settingsgo_category_skills_label", resourceCulture);
            }
        }
        
        internal static string settingsgo_category_workprofile_label {
            get {
                return ResourceManager.GetString("settingsgo_category_workprofile_label", resourceCulture);
            }
        }
        
        internal static string settingsgo_content_body {
            get {
                return ResourceManager.GetString("settingsgo_content_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// Both this key and settingsgo_activate_action exist as separate entries. Reading one
        /// never implies the other, and neither getter checks any activation state before returning
        /// its text.
        /// </summary>
        internal static string settingsgo_deactivate_action {
            get {
                return ResourceManager.GetString("settingsgo_deactivate_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivate_body {
            get {
                return ResourceManager.GetString("settingsgo_deactivate_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The deactivation popup keys are split by page: pageone and pagetwo each have their own
        /// body, title and button entries. The class does not track which page is showing, so
        /// moving between pages means reading the other page's getters.
        /// </summary>
        internal static string settingsgo_deactivation_popup_pageone_body_body {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pageone_body_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The pageone button keys end in deactivate_action and notifications_action, and pagetwo
        /// uses activate_action and close_action. Each name maps to exactly one literal, so
        /// swapping which getter a button reads changes only the text it shows.
        /// </summary>
        internal static string settingsgo_deactivation_popup_pageone_button_deactivate_action {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pageone_button_deactivate_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivation_popup_pageone_button_notifications_action {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pageone_button_notifications_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivation_popup_pageone_title {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pageone_title", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivation_popup_pagetwo_body_body {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pagetwo_body_body", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivation_popup_pagetwo_button_activate_action {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pagetwo_button_activate_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivation_popup_pagetwo_button_close_action {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pagetwo_button_close_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_deactivation_popup_pagetwo_title {
            get {
                return ResourceManager.GetString("settingsgo_deactivation_popup_pagetwo_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The edit dialog is covered by four keys: action, cancel_action, subtitle_body and title.
        /// They are looked up independently, so a translation can exist for some and not others,
        /// and each getter reports its own lookup result without falling back to a sibling.
        /// </summary>
        internal static string settingsgo_edit_dialog_action {
            get {
                return ResourceManager.GetString("settingsgo_edit_dialog_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_edit_dialog_cancel_action {
            get {
                return ResourceManager.GetString("settingsgo_edit_dialog_cancel_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_edit_dialog_subtitle_body {
            get {
                return ResourceManager.GetString("settingsgo_edit_dialog_subtitle_body", resourceCulture);
            }
        }
        
        internal static string settingsgo_edit_dialog_title {
            get {
                return ResourceManager.GetString("settingsgo_edit_dialog_title", resourceCulture);
            }
        }
        
        internal static string settingsgo_location_title_label {
            get {
                return ResourceManager.GetString("settingsgo_location_title_label", resourceCulture);
            }
        }
        
        internal static string settingsgo_other_info_label {
            get {
                return ResourceManager.GetString("settingsgo_other_info_label", resourceCulture);
            }
        }
        
        /// <summary>
        /// The quit flow keys run pageone, pagethree, pagetwo in file order. Position in the class
        /// has no effect on lookups, so the sequence a flow actually follows is set entirely by the
        /// code that reads these getters.
        /// </summary>
        internal static string settingsgo_quit_pageone_body {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_body", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pageone_button_next_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_button_next_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The word "placeholder" is only part of the key. This getter formats nothing and inserts
        /// no values, and returns the stored string as GetString provides it.
        /// </summary>
        internal static string settingsgo_quit_pageone_placeholder_give_reason_label {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_placeholder_give_reason_label", resourceCulture);
            }
        }
        
        /// <summary>
        /// Four reason getters follow for pageone: holiday_action, not_interested,
        /// notifications_action and other_action. Any reason value or code tied to them is not
        /// stored here, and these properties supply text only.
        /// </summary>
        internal static string settingsgo_quit_pageone_reason_holiday_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_reason_holiday_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike its sibling reason keys, this one has no _action suffix. The literal must be used
        /// exactly as spelled, and adding the suffix would target a different entry.
        /// </summary>
        internal static string settingsgo_quit_pageone_reason_not_interested {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_reason_not_interested", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pageone_reason_notifications_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_reason_notifications_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pageone_reason_other_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_reason_other_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pageone_title {
            get {
                return ResourceManager.GetString("settingsgo_quit_pageone_title", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagethree_body {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagethree_body", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagethree_button_done_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagethree_button_done_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagethree_title {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagethree_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Page two has both an already_deactivated_body key and a plain body key. They are
        /// different entries, so picking the right one for the current state is up to the caller.
        /// </summary>
        internal static string settingsgo_quit_pagetwo_already_deactivated_body {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_already_deactivated_body", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagetwo_body {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The deactivation variant of page two has its own title and two button keys
        /// (deactivate_action, quit_action). They mirror the notification variant further down, but
        /// neither set shares keys with the other.
        /// </summary>
        internal static string settingsgo_quit_pagetwo_deactivation_button_deactivate_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_deactivation_button_deactivate_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagetwo_deactivation_button_quit_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_deactivation_button_quit_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagetwo_deactivation_title {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_deactivation_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The notification variant repeats the quit_action suffix already used in the deactivation
        /// variant. Because the prefixes differ,
        /// settingsgo_quit_pagetwo_notification_button_quit_action and
        /// settingsgo_quit_pagetwo_deactivation_button_quit_action are two separate lookups and may
        /// hold different text.
        /// </summary>
        internal static string settingsgo_quit_pagetwo_notification_body {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_notification_body", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagetwo_notification_button_notifications_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_notification_button_notifications_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagetwo_notification_button_quit_action {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_notification_button_quit_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_quit_pagetwo_notification_title {
            get {
                return ResourceManager.GetString("settingsgo_quit_pagetwo_notification_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The stop_action and stop_body pair sits beside the activate and deactivate pairs as a
        /// third independent set. No getter here chooses among them.
        /// </summary>
        internal static string settingsgo_stop_action {
            get {
                return ResourceManager.GetString("settingsgo_stop_action", resourceCulture);
            }
        }
        
        internal static string settingsgo_stop_body {
            get {
                return ResourceManager.GetString("settingsgo_stop_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each period in this block has two keys, one ending _text and one ending _time_text, for
        /// day, evening and night. For example, reading the evening entries means calling both
        /// settingsnotifications_allnotifications_evening_text and
        /// settingsnotifications_allnotifications_evening_time_text, which are two separate
        /// GetString calls.
        /// </summary>
        internal static string settingsnotifications_allnotifications_day_text {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_day_text", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_day_time_text {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_day_time_text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The dontreceive_title and doreceive_title keys are a pair of separate entries. The class
        /// holds no flag for which applies, so the caller decides which getter to read.
        /// </summary>
        internal static string settingsnotifications_allnotifications_dontreceive_title {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_dontreceive_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_doreceive_title {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_doreceive_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_evening_text {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_evening_text", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_evening_time_text {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_evening_time_text", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_night_text {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_night_text", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_night_time_text {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_night_time_text", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_allnotifications_subtitle {
            get {
                return ResourceManager.GetString("settingsnotifications_allnotifications_subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The category title getters (allnotifications, finance, planning, daldarengo,
        /// workedhours) each do one lookup. Their order here is not alphabetical, and that order
        /// has no effect, since every property looks up its own key.
        /// </summary>
        internal static string settingsnotifications_category_allnotifications_title {
            get {
                return ResourceManager.GetString("settingsnotifications_category_allnotifications_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_category_finance_title {
            get {
                return ResourceManager.GetString("settingsnotifications_category_finance_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_category_planning_title {
            get {
                return ResourceManager.GetString("settingsnotifications_category_planning_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the next one differ only by the trailing _title. Both exist as separate
        /// entries, so a caller that reads the wrong one gets different stored text, or a missed
        /// lookup, with no compile-time warning.
        /// </summary>
        internal static string settingsnotifications_category_daldarengo {
            get {
                return ResourceManager.GetString("settingsnotifications_category_daldarengo", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_category_daldarengo_title {
            get {
                return ResourceManager.GetString("settingsnotifications_category_daldarengo_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_category_workedhours_title {
            get {
                return ResourceManager.GetString("settingsnotifications_category_workedhours_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_finance_subtitle {
            get {
                return ResourceManager.GetString("settingsnotifications_finance_subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The general doreceive/dontreceive keys are distinct from the allnotifications pair
        /// above. Changing text for one group through these getters does not affect the other.
        /// </summary>
        internal static string settingsnotifications_general_dontreceive_title {
            get {
                return ResourceManager.GetString("settingsnotifications_general_dontreceive_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_general_doreceive_title {
            get {
                return ResourceManager.GetString("settingsnotifications_general_doreceive_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_permission_dialog_body {
            get {
                return ResourceManager.GetString("settingsnotifications_permission_dialog_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// Both permission_dialog_button and permission_dialog_button_action are declared. They are
        /// two independent keys, so removing or renaming either entry affects only the getter that
        /// names it.
        /// </summary>
        internal static string settingsnotifications_permission_dialog_button {
            get {
                return ResourceManager.GetString("settingsnotifications_permission_dialog_button", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_permission_dialog_button_action {
            get {
                return ResourceManager.GetString("settingsnotifications_permission_dialog_button_action", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_permission_dialog_title {
            get {
                return ResourceManager.GetString("settingsnotifications_permission_dialog_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The planning and daldarengo notification keys end in _title and share the
        /// settingsnotifications_ prefix. Each one is an exact literal, so adding a new
        /// notification type means adding a new property with a new literal, not deriving a key
        /// from a category name.
        /// </summary>
        internal static string settingsnotifications_planning_availabilityapproved_title {
            get {
                return ResourceManager.GetString("settingsnotifications_planning_availabilityapproved_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_planning_availabilitydeclined_title {
            get {
                return ResourceManager.GetString("settingsnotifications_planning_availabilitydeclined_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_planning_callupnotification_title {
            get {
                return ResourceManager.GetString("settingsnotifications_planning_callupnotification_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_planning_extrashifts_title {
            get {
                return ResourceManager.GetString("settingsnotifications_planning_extrashifts_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_daldarengo_jobsavailable_title {
            get {
                return ResourceManager.GetString("settingsnotifications_daldarengo_jobsavailable_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_daldarengo_lastminutejob_title {
            get {
                return ResourceManager.GetString("settingsnotifications_daldarengo_lastminutejob_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_daldarengo_requestapproved_title {
            get {
                return ResourceManager.GetString("settingsnotifications_daldarengo_requestapproved_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_daldarengo_requestrejected_title {
            get {
                return ResourceManager.GetString("settingsnotifications_daldarengo_requestrejected_title", resourceCulture);
            }
        }
        
        internal static string settingsnotifications_title {
            get {
                return ResourceManager.GetString("settingsnotifications_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The overview keys cover one version label and several menuitem actions. The version
        /// label is a stored string like the rest: this getter adds no version number and does no
        /// formatting.
        /// </summary>
        internal static string settingsoverview_app_version_label {
            get {
                return ResourceManager.GetString("settingsoverview_app_version_label", resourceCulture);
            }
        }
        
        /// <summary>
        /// The menuitem getters (account, go, language, notifications, schedule, security,
        /// termsconditions) only return text. Menu order, visibility and navigation are not set
        /// here.
        /// </summary>
        internal static string settingsoverview_menuitem_account_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_account_action", resourceCulture);
            }
        }
        
        internal static string settingsoverview_menuitem_go_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_go_action", resourceCulture);
            }
        }
        
        internal static string settingsoverview_menuitem_language_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_language_action", resourceCulture);
            }
        }
        
        internal static string settingsoverview_menuitem_notifications_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_notifications_action", resourceCulture);
            }
        }
        
        internal static string settingsoverview_menuitem_schedule_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_schedule_action", resourceCulture);
            }
        }
        
        internal static string settingsoverview_menuitem_security_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_security_action", resourceCulture);
            }
        }
        
        internal static string settingsoverview_menuitem_termsconditions_action {
            get {
                return ResourceManager.GetString("settingsoverview_menuitem_termsconditions_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The export confirm keys come in two parallel triples, newcalendar and selectcalendar,
        /// each with body, button_action and title. A dialog built from one triple reads three
        /// separate lookups that share only the current culture.
        /// </summary>
        internal static string settingsschedule_export_confirmnewcalendar_body {
            get {
                return ResourceManager.GetString("settingsschedule_export_confirmnewcalendar_body", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_confirmnewcalendar_button_action {
            get {
                return ResourceManager.GetString("settingsschedule_export_confirmnewcalendar_button_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_confirmnewcalendar_title {
            get {
                return ResourceManager.GetString("settingsschedule_export_confirmnewcalendar_title", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_confirmselectcalendar_body {
            get {
                return ResourceManager.GetString("settingsschedule_export_confirmselectcalendar_body", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_confirmselectcalendar_button_action {
            get {
                return ResourceManager.GetString("settingsschedule_export_confirmselectcalendar_button_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_confirmselectcalendar_title {
            get {
                return ResourceManager.GetString("settingsschedule_export_confirmselectcalendar_title", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_description_body {
            get {
                return ResourceManager.GetString("settingsschedule_export_description_body", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_description_title {
            get {
                return ResourceManager.GetString("settingsschedule_export_description_title", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_dialog_cancel_action {
            get {
                return ResourceManager.GetString("settingsschedule_export_dialog_cancel_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The newcalendar_option_action key is separate from
        /// settingsschedule_export_confirmnewcalendar_button_action. They are independent entries
        /// even though their names overlap.
        /// </summary>
        internal static string settingsschedule_export_newcalendar_option_action {
            get {
                return ResourceManager.GetString("settingsschedule_export_newcalendar_option_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_export_title {
            get {
                return ResourceManager.GetString("settingsschedule_export_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The askforpermissions entries give an action, body and title as three lookups. The
        /// getters make no permission check and only return text.
        /// </summary>
        internal static string settingsschedule_overview_askforpermissions_action {
            get {
                return ResourceManager.GetString("settingsschedule_overview_askforpermissions_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_overview_askforpermissions_body {
            get {
                return ResourceManager.GetString("settingsschedule_overview_askforpermissions_body", resourceCulture);
            }
        }
        
        internal static string settingsschedule_overview_askforpermissions_title {
            get {
                return ResourceManager.GetString("settingsschedule_overview_askforpermissions_title", resourceCulture);
            }
        }
        
        internal static string settingsschedule_overview_scheduleexport_item_action {
            get {
                return ResourceManager.GetString("settingsschedule_overview_scheduleexport_item_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_overview_scheduleweek_item_action {
            get {
                return ResourceManager.GetString("settingsschedule_overview_scheduleweek_item_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_overview_title {
            get {
                return ResourceManager.GetString("settingsschedule_overview_title", resourceCulture);
            }
        }
        
        internal static string settingsschedule_week_explanation_body {
            get {
                return ResourceManager.GetString("settingsschedule_week_explanation_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The week option keys are fourweeks, oneweek, sixweeks and twoweeks. These getters return
        /// text only, and no week count or numeric value is tied to any of them in this class.
        /// </summary>
        internal static string settingsschedule_week_fourweeks_action {
            get {
                return ResourceManager.GetString("settingsschedule_week_fourweeks_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_week_oneweek_action {
            get {
                return ResourceManager.GetString("settingsschedule_week_oneweek_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_week_screen_title {
            get {
                return ResourceManager.GetString("settingsschedule_week_screen_title", resourceCulture);
            }
        }
        
        internal static string settingsschedule_week_sixweeks_action {
            get {
                return ResourceManager.GetString("settingsschedule_week_sixweeks_action", resourceCulture);
            }
        }
        
        internal static string settingsschedule_week_twoweeks_action {
            get {
                return ResourceManager.GetString("settingsschedule_week_twoweeks_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// Both screenshots_label and screenshots_selector_action are declared under
        /// settingssecurity_privacy. The getters hold no setting value, so whatever the selector
        /// controls is stored and applied outside these properties.
        /// </summary>
        internal static string settingssecurity_privacy_screenshots_label {
            get {
                return ResourceManager.GetString("settingssecurity_privacy_screenshots_label", resourceCulture);
            }
        }
        
        internal static string settingssecurity_privacy_screenshots_selector_action {
            get {
                return ResourceManager.GetString("settingssecurity_privacy_screenshots_selector_action", resourceCulture);
            }
        }
        
        internal static string settingssecurity_privacy_title {
            get {
                return ResourceManager.GetString("settingssecurity_privacy_title", resourceCulture);
            }
        }
        
        internal static string settingssecurity_screentitle_title {
            get {
                return ResourceManager.GetString("settingssecurity_screentitle_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The faceid, pincode and touchid keys are all declared, and each getter returns its text
        /// whenever it is read. Nothing here checks which method a device supports, so callers must
        /// pick which ones to show.
        /// </summary>
        internal static string settingssecurity_security_faceid_action {
            get {
                return ResourceManager.GetString("settingssecurity_security_faceid_action", resourceCulture);
            }
        }
        
        internal static string settingssecurity_security_pincode_label {
            get {
                return ResourceManager.GetString("settingssecurity_security_pincode_label", resourceCulture);
            }
        }
        
        internal static string settingssecurity_security_title {
            get {
                return ResourceManager.GetString("settingssecurity_security_title", resourceCulture);
            }
        }
        
        internal static string settingssecurity_security_touchid_action {
            get {
                return ResourceManager.GetString("settingssecurity_security_touchid_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The terms-and-conditions item getters (appterms, digitalonboardingterms, employeeterms,
        /// generalterms, privacystatement) return text keys only. Any document or address the items
        /// lead to is not part of these properties.
        /// </summary>
        internal static string settingstermsconditions_item_appterms_action {
            get {
                return ResourceManager.GetString("settingstermsconditions_item_appterms_action", resourceCulture);
            }
        }
        
        internal static string settingstermsconditions_item_digitalonboardingterms_action {
            get {
                return ResourceManager.GetString("settingstermsconditions_item_digitalonboardingterms_action", resourceCulture);
            }
        }
        
        internal static string settingstermsconditions_item_employeeterms_action {
            get {
                return ResourceManager.GetString("settingstermsconditions_item_employeeterms_action", resourceCulture);
            }
        }
        
        internal static string settingstermsconditions_item_generalterms_action {
            get {
                return ResourceManager.GetString("settingstermsconditions_item_generalterms_action", resourceCulture);
            }
        }
        
        internal static string settingstermsconditions_item_privacystatement_action {
            get {
                return ResourceManager.GetString("settingstermsconditions_item_privacystatement_action", resourceCulture);
            }
        }
        
        internal static string settingstermsconditions_screentitle_title {
            get {
                return ResourceManager.GetString("settingstermsconditions_screentitle_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here on the keys use a shift_ prefix instead of settings*. The lookup mechanism is
        /// unchanged: one fixed literal and one GetString call per property.
        /// </summary>
        internal static string shift_accept_action {
            get {
                return ResourceManager.GetString("shift_accept_action", resourceCulture);
            }
        }
        
        internal static string shift_decline_action {
            get {
                return ResourceManager.GetString("shift_decline_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The shift_detail_accept_dialogapply set has body, negative and positive button, success
        /// and title keys. Each of the five is read separately, so a missing translation for one
        /// does not affect the others.
        /// </summary>
        internal static string shift_detail_accept_dialogapply_body {
            get {
                return ResourceManager.GetString("shift_detail_accept_dialogapply_body", resourceCulture);
            }
        }
        
        internal static string shift_detail_accept_dialogapply_button_negative_action {
            get {
                return ResourceManager.GetString("shift_detail_accept_dialogapply_button_negative_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_accept_dialogapply_button_positive_action {
            get {
                return ResourceManager.GetString("shift_detail_accept_dialogapply_button_positive_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_accept_dialogapply_success {
            get {
                return ResourceManager.GetString("shift_detail_accept_dialogapply_success", resourceCulture);
            }
        }
        
        internal static string shift_detail_accept_dialogapply_title {
            get {
                return ResourceManager.GetString("shift_detail_accept_dialogapply_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_button_location_action {
            get {
                return ResourceManager.GetString("shift_detail_button_location_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_button_planner_action {
            get {
                return ResourceManager.GetString("shift_detail_button_planner_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_button_video_action {
            get {
                return ResourceManager.GetString("shift_detail_button_video_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_button_website_action {
            get {
                return ResourceManager.GetString("shift_detail_button_website_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_cancelledexplanation_body {
            get {
                return ResourceManager.GetString("shift_detail_cancelledexplanation_body", resourceCulture);
            }
        }
        
        internal static string shift_detail_company_title {
            get {
                return ResourceManager.GetString("shift_detail_company_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_confirm_action {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// In this set the segment _action_ sits in the middle of the key
        /// (confirm_action_dialogapply). It is part of the literal and must be kept, because
        /// shift_detail_confirm_dialogapply_body would be a different key.
        /// </summary>
        internal static string shift_detail_confirm_action_dialogapply_body {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action_dialogapply_body", resourceCulture);
            }
        }
        
        internal static string shift_detail_confirm_action_dialogapply_button_negative_action {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action_dialogapply_button_negative_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_confirm_action_dialogapply_button_positive_action {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action_dialogapply_button_positive_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The dontaskagain_label key provides text only. Nothing in this class remembers the
        /// choice, so any "don't ask again" state lives with whatever reads this label.
        /// </summary>
        internal static string shift_detail_confirm_action_dialogapply_dontaskagain_label {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action_dialogapply_dontaskagain_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_confirm_action_dialogapply_success_label {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action_dialogapply_success_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_confirm_action_dialogapply_title {
            get {
                return ResourceManager.GetString("shift_detail_confirm_action_dialogapply_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_dateandtime_title {
            get {
                return ResourceManager.GetString("shift_detail_dateandtime_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The error labels (accept, confirm, decline, noshift, offer, revokeoffer,
        /// revokeoffer_expired) are one lookup each. Mapping a failure to the right label is done
        /// by callers, since no getter here takes an error code.
        /// </summary>
        internal static string shift_detail_error_accept_label {
            get {
                return ResourceManager.GetString("shift_detail_error_accept_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_error_confirm_label {
            get {
                return ResourceManager.GetString("shift_detail_error_confirm_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_error_decline_label {
            get {
                return ResourceManager.GetString("shift_detail_error_decline_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_error_noshift_label {
            get {
                return ResourceManager.GetString("shift_detail_error_noshift_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_error_offer_label {
            get {
                return ResourceManager.GetString("shift_detail_error_offer_label", resourceCulture);
            }
        }
        
        /// <summary>
        /// Both revokeoffer_expired_label and revokeoffer_label exist as separate entries. A caller
        /// that always reads the plain one never shows the expired text, because this class does
        /// not choose between them.
        /// </summary>
        internal static string shift_detail_error_revokeoffer_expired_label {
            get {
                return ResourceManager.GetString("shift_detail_error_revokeoffer_expired_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_error_revokeoffer_label {
            get {
                return ResourceManager.GetString("shift_detail_error_revokeoffer_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_instructions_title {
            get {
                return ResourceManager.GetString("shift_detail_instructions_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_location_title {
            get {
                return ResourceManager.GetString("shift_detail_location_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_memo_title {
            get {
                return ResourceManager.GetString("shift_detail_memo_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_newtime_label {
            get {
                return ResourceManager.GetString("shift_detail_newtime_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_offer_action {
            get {
                return ResourceManager.GetString("shift_detail_offer_action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The offer dialog uses the same five-part naming as accept, with body, negative and
        /// positive buttons, success_label and title. Here the success key ends in _label, while
        /// the accept set's ends in _success alone, so the suffixes cannot be assumed to match
        /// across sets.
        /// </summary>
        internal static string shift_detail_offer_dialogapply_body {
            get {
                return ResourceManager.GetString("shift_detail_offer_dialogapply_body", resourceCulture);
            }
        }
        
        internal static string shift_detail_offer_dialogapply_button_negative_action {
            get {
                return ResourceManager.GetString("shift_detail_offer_dialogapply_button_negative_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_offer_dialogapply_button_positive_action {
            get {
                return ResourceManager.GetString("shift_detail_offer_dialogapply_button_positive_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_offer_dialogapply_success_label {
            get {
                return ResourceManager.GetString("shift_detail_offer_dialogapply_success_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_offer_dialogapply_title {
            get {
                return ResourceManager.GetString("shift_detail_offer_dialogapply_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The reject dialog set starts at its button keys, and the getters that follow provide its
        /// success_label and title. Each is an independent lookup with the same culture rules as
        /// every other property.
        /// </summary>
        internal static string shift_detail_reject_dialogapply_button_negative_action {
            get {
                return ResourceManager.GetString("shift_detail_reject_dialogapply_button_negative_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_reject_dialogapply_button_positive_action {
            get {
                return ResourceManager.GetString("shift_detail_reject_dialogapply_button_positive_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_reject_dialogapply_success_label {
            get {
                return ResourceManager.GetString("shift_detail_reject_dialogapply_success_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_reject_dialogapply_title {
            get {
                return ResourceManager.GetString("shift_detail_reject_dialogapply_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The rejectedexplanation_body and rejectedexplanation_mandatory_body keys are separate.
        /// Which one applies is decided by the caller, since neither getter inspects any shift
        /// data.
        /// </summary>
        internal static string shift_detail_rejectedexplanation_body {
            get {
                return ResourceManager.GetString("shift_detail_rejectedexplanation_body", resourceCulture);
            }
        }
        
        internal static string shift_detail_rejectedexplanation_mandatory_body {
            get {
                return ResourceManager.GetString("shift_detail_rejectedexplanation_mandatory_body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The revoke-offer group follows the dialogapply pattern again with action, body, both
        /// buttons, success_label and title. That makes six keys read through six independent
        /// getters.
        /// </summary>
        internal static string shift_detail_revokeoffer_action {
            get {
                return ResourceManager.GetString("shift_detail_revokeoffer_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_revokeoffer_dialogapply_body {
            get {
                return ResourceManager.GetString("shift_detail_revokeoffer_dialogapply_body", resourceCulture);
            }
        }
        
        internal static string shift_detail_revokeoffer_dialogapply_button_negative_action {
            get {
                return ResourceManager.GetString("shift_detail_revokeoffer_dialogapply_button_negative_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_revokeoffer_dialogapply_button_positive_action {
            get {
                return ResourceManager.GetString("shift_detail_revokeoffer_dialogapply_button_positive_action", resourceCulture);
            }
        }
        
        internal static string shift_detail_revokeoffer_dialogapply_success_label {
            get {
                return ResourceManager.GetString("shift_detail_revokeoffer_dialogapply_success_label", resourceCulture);
            }
        }
        
        internal static string shift_detail_revokeoffer_dialogapply_title {
            get {
                return ResourceManager.GetString("shift_detail_revokeoffer_dialogapply_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The shift detail section titles (screentitle, shifthistory, task and the others above
        /// such as company, dateandtime, instructions, location and memo) are plain text lookups,
        /// and their order on screen is not fixed by this class.
        /// </summary>
        internal static string shift_detail_screentitle_title {
            get {
                return ResourceManager.GetString("shift_detail_screentitle_title", resourceCulture);
            }
        }
        
        internal static string shift_detail_shifthistory_title {
            get {
                return ResourceManager.GetString("shift_detail_shifthistory_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last getter and, like the rest, does a fresh lookup on every read using the
        /// culture set at that moment. Adding a new key means adding another property with the same
        /// shape, and keeping its literal exactly equal to the resource entry's name.
        /// </summary>
        internal static string shift_detail_task_title {
            get {
                return ResourceManager.GetString("shift_detail_task_title", resourceCulture);
            }
        }
    }
}
