/*
 * Turns status and message-type enums from onboarding, accounts, schedules, timesheets, inbox,
 * notifications, support and settings into display strings through an ITextService. Every resolver
 * first checks for a null service and returns a fallback string. Otherwise it switches on the enum
 * value, picks a Messages constant and passes it to Format, with a TextType in most arms. Values
 * with no case go to Get or Format, using the enum name or a key built by the GetTitleKey,
 * GetBodyKey and GetActionKey helpers at the end of the class. Overloads that take params args
 * resolve the plain text first and then run string.Format on it. The class holds only constants,
 * so calls need no set-up and can come in any order.
 */
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Services;
using ApproveExtraShiftResultEnum = MeltaVo.Core.Code.Schedule.Common.ApproveExtraShiftResultEnum;
using AvailabilityStates = MeltaVo.Core.Services.AvailabilityStates;

namespace MeltaVo.Core.Messages;

/// <summary>
/// Extension methods that turn app status enums into localized text. Every method that takes a text
/// service returns the raw enum name, or the derived key, when that service is null, so callers
/// without one get a readable string instead of an exception.
/// </summary>
public static class MessageUtils
{
	/// <summary>
	/// Key templates for inbox, home and push messages. Their shape must match the Messages
	/// constants used in the switches below, because unmapped members fall back to keys built from
	/// these. For example, InboxMessageType.NewSchedule gives "message_NewSchedule_messageText".
	/// </summary>
	private const string BaseBodyTextKey = "message_{0}_messageText";
	/// <summary>
	/// Filled by GetTitleKey. InboxMessageType.GoJobsAvailable gives
	/// "message_GoJobsAvailable_messageTitle", the same naming pattern as the Messages title
	/// constants in the switches. Renaming a member therefore changes the key its fallback looks
	/// up.
	/// </summary>
	private const string BaseTitleTextKey = "message_{0}_messageTitle";
	/// <summary>
	/// Filled only by GetActionKey, which exists for home and inbox types.
	/// HomeMessageType.ExtraShiftsAvailable gives "message_ExtraShiftsAvailable_actionText".
	/// </summary>
	private const string BaseActionTextKey = "message_{0}_actionText";

	/// <summary>
	/// Only some income types pass TextType.Label to the text service. The benefit-related cases
	/// use the overload without a text type. Any member not listed is looked up by its enum name as
	/// the key.
	/// </summary>
	public static string GetText(this IncomePositionType income, ITextService textService)
	{
		// With no service, the member name comes back as is, so UnemploymentBenefit yields
		// "UnemploymentBenefit". A numeric value with no defined member yields its digits.
		if (textService == null) return income.ToString();

		// Three arms pass TextType.Label and two pass no text type. The discard arm also uses
		// Label, so a new income type without a case is looked up by its name with Label styling.
		return income switch
		{
			IncomePositionType.NoAnswer => textService.Format(Messages.onboarding_personalInformation_srio_incometype_noAnswer_label, TextType.Label),

			IncomePositionType.NoSocialBenefits => textService.Format(Messages.onboarding_personalInformation_srio_incometype_noSocialBenefits_label, TextType.Label),

			IncomePositionType.OtherSocialBenefits => textService.Format(Messages.onboarding_personalInformation_srio_incometype_otherSocialBenefits_label, TextType.Label),

			IncomePositionType.UnemploymentBenefit => textService.Format(Messages.onboarding_personalInformation_srio_incometype_unemploymentBenefit_default),

			IncomePositionType.WorkAndSocialAssistanceAct => textService.Format(Messages.onboarding_personalInformation_srio_incometype_workAndSocialAssistanceAct_default),

			_ => textService.Get(income.ToString(), TextType.Label),
		};
	}

	/// <summary>
	/// Fills placeholders in the localized body with args through string.Format. If the text has
	/// more placeholders than args supplied, or a literal brace that is not escaped, this throws
	/// FormatException.
	/// </summary>
	public static string GetBodyText(this AdminFlowStepError flowStepError, ITextService textService, TextType textType = TextType.Default, params object[] args) =>
		string.Format(flowStepError.GetBodyText(textService, textType), args);

	/// <summary>
	/// Only the listed errors map to dedicated body keys. None is formatted using its own name as
	/// the key, and any other member is looked up by name through Get.
	/// </summary>
	public static string GetBodyText(this AdminFlowStepError flowStepError, ITextService textService, TextType textType = TextType.Default)
    {
	    // With a null service the enum name is returned. The params overload above then runs
	    // string.Format on it. A name holds no braces, so the args are ignored and, for example,
	    // "SigningFailed" comes back unchanged.
	    if (textService == null)
		    return flowStepError.ToString();

	    // Five errors use a dedicated _body constant with the caller's textType. None passes its
	    // own name to Format, while the discard arm passes the name to Get. A new error must be
	    // added here and in GetTitleText if it should get a dedicated key.
	    return flowStepError switch
	    {
		    AdminFlowStepError.SigningFailed =>
                textService.Format(Messages.onboarding_online_administration_timeline_error_SigningFailed_body, textType),

            AdminFlowStepError.MatchingInvalid =>
                textService.Format(Messages.onboarding_online_administration_timeline_error_MatchingInvalid_body, textType),
            
            AdminFlowStepError.SigningExpired =>
                textService.Format(Messages.onboarding_online_administration_timeline_error_SigningExpired_body, textType),
            
            AdminFlowStepError.MinimalAgeInvalid =>
                textService.Format(Messages.onboarding_online_administration_timeline_error_MinimalAgeInvalid_body, textType),
            
            AdminFlowStepError.Unknown =>
                textService.Format(Messages.onboarding_online_administration_timeline_error_Unknown_body, textType),

            AdminFlowStepError.None => 
		        textService.Format(flowStepError.ToString(), textType),

		    _ => 
			    textService.Get(flowStepError.ToString(), textType)
		};
	}

	/// <summary>
	/// Only MatchingInvalid and MinimalAgeInvalid have dedicated title keys. Every other error,
	/// including SigningFailed and SigningExpired, uses its enum name as the key.
	/// </summary>
	public static string GetTitleText(this AdminFlowStepError flowStepError, ITextService textService, TextType textType = TextType.Title)
	{
		// Null service: the enum name is returned, matching the body resolver. Format wrappers
		// built on this behave the same way.
		if (textService == null)
			return flowStepError.ToString();

		// Here the default textType is Title. The body resolver of the same enum defaults to
		// TextType.Default, so the title and the body of one error can be styled differently when
		// callers rely on defaults. Unknown and SigningFailed have body constants but reach their
		// titles only through Get by name.
		return flowStepError switch
		{
		    AdminFlowStepError.MatchingInvalid => 
		        textService.Format(Messages.onboarding_online_administration_timeline_error_MatchingInvalid_title, textType),
           
		    AdminFlowStepError.MinimalAgeInvalid => 
		        textService.Format(Messages.onboarding_online_administration_timeline_error_MinimalAgeInvalid_title, textType),
            
		    AdminFlowStepError.None => 
			    textService.Format(flowStepError.ToString(), textType),

		    _ => 
			    textService.Get(flowStepError.ToString(), textType)
		};
	}

	/// <summary>
	/// Base resolver that the two params overloads below call. A call such as
	/// idStepError.GetTitleText(textService, textType) binds here and not to the params overload.
	/// C# prefers the candidate that needs no params expansion, so the wrappers do not call
	/// themselves.
	/// </summary>
	public static string GetTitleText(this IdentificationFlowError idStepError, ITextService textService, TextType textType = TextType.Title)
    {
	    // Null service: returns the error name, for example "SelfieQuality". The params overloads
	    // then pass that through string.Format unchanged.
	    if (textService == null)
		    return idStepError.ToString();

	    // Each of the eight listed errors has a _title constant, and GetBodyText below lists the
	    // same eight with _body constants. A new IdentificationFlowError member needs an arm in
	    // both switches, or both texts are looked up by its name through Get.
	    return idStepError switch
	    {
		    IdentificationFlowError.InvalidIdDocument =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_InvalidIdDocument_title, textType),

		    IdentificationFlowError.SelfieMismatch =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_SelfieMismatch_title, textType),

		    IdentificationFlowError.FrontBackMismatch =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_FrontBackMismatch_title, textType),

		    IdentificationFlowError.UnknownIdDocument =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_UnknownIdDocument_title, textType),

		    IdentificationFlowError.IdDocumentQuality =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_IdDocumentQuality_title, textType),

		    IdentificationFlowError.SelfieQuality =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_SelfieQuality_title, textType),

		    IdentificationFlowError.SocialSecurityNumberMismatch =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_SocialSecurityNumberMismatch_title, textType),

		    IdentificationFlowError.UnknownError =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_UnknownError_title, textType),

		    _ => textService.Get(idStepError.ToString(), textType)
	    };
    }

	/// <summary>
	/// Forwards to the overload with an explicit text type, so the title is resolved as
	/// TextType.Title before args are applied.
	/// </summary>
	public static string GetTitleText(
		this IdentificationFlowError idStepError, 
		ITextService textService, 
		params object[] args) =>
		idStepError.GetTitleText(textService, TextType.Title, args);

	/// <summary>
	/// The result goes through string.Format. Args must cover every placeholder in the localized
	/// title, or FormatException is thrown.
	/// </summary>
	public static string GetTitleText(this IdentificationFlowError idStepError, ITextService textService, TextType textType = TextType.Title, params object[] args) => 
		string.Format(idStepError.GetTitleText(textService, textType), args);

	/// <summary>
	/// This defaults to TextType.Body, while the AdminFlowStepError body defaults to
	/// TextType.Default. Callers relying on the default get different text types for the two error
	/// families.
	/// </summary>
	public static string GetBodyText(this IdentificationFlowError idStepError, ITextService textService, TextType textType = TextType.Body)
    {
	    // Null service: the error name is returned, the same fallback the title resolver uses.
	    if (textService == null)
		    return idStepError.ToString();

	    // Same eight cases as the title switch, but the keys end in _body and textType defaults to
	    // Body. The discard arm sends the name to Get with that type.
	    return idStepError switch
	    {
		    IdentificationFlowError.InvalidIdDocument =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_InvalidIdDocument_body, textType),

		    IdentificationFlowError.SelfieMismatch =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_SelfieMismatch_body, textType),

		    IdentificationFlowError.FrontBackMismatch =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_FrontBackMismatch_body, textType),

		    IdentificationFlowError.UnknownIdDocument =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_UnknownIdDocument_body, textType),

		    IdentificationFlowError.IdDocumentQuality =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_IdDocumentQuality_body, textType),

		    IdentificationFlowError.SelfieQuality =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_SelfieQuality_body, textType),

		    IdentificationFlowError.SocialSecurityNumberMismatch =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_SocialSecurityNumberMismatch_body, textType),

		    IdentificationFlowError.UnknownError =>
			    textService.Format(Messages.onboarding_online_identification_timeline_error_UnknownError_body, textType),

		    _ =>
			    textService.Get(idStepError.ToString(), textType)
	    };
    }

	/// <summary>
	/// Forwards with TextType.Body, then applies args through string.Format in the overload below.
	/// </summary>
	public static string GetBodyText(this IdentificationFlowError idStepError, ITextService textService, params object[] args) =>
		idStepError.GetBodyText(textService, TextType.Body, args);

	/// <summary>
	/// Args must cover every placeholder in the localized body, or string.Format throws
	/// FormatException.
	/// </summary>
	public static string GetBodyText(this IdentificationFlowError idStepError, ITextService textService, TextType textType = TextType.Body, params object[] args) => 
		string.Format(idStepError.GetBodyText(textService, textType), args);

	/// <summary>
	/// Maps each timesheet text key to its Messages constant. Members added to TimesheetTextKey
	/// without a case here are looked up by their enum name.
	/// </summary>
	public static string GetText(this TimesheetTextKey timesheetText, ITextService textService, TextType textType = TextType.Default)
    {
	    // Null service: returns the enum name, such as "DeleteTitleText", instead of any text.
	    if (textService == null)
		    return timesheetText.ToString();

	    // Several keys do not mirror the member names. EditReadyButtonText maps to
	    // timesheet_edit_finish_text, DeleteKilometerMessageText to
	    // timesheet_delete_message_km_text, MemoEditHintText to timesheet_memo_hint_text and
	    // SelectADayText to timesheet_edit_selectaday_text. A search for a key by its member name
	    // will not find these arms.
	    return timesheetText switch
	    {
		    TimesheetTextKey.SelectionDepartmentText => 
			    textService.Format(Messages.timesheet_selection_department_text, textType),

		    TimesheetTextKey.SelectionProjectText => 
			    textService.Format(Messages.timesheet_selection_project_text, textType),

		    TimesheetTextKey.SelectionHoursTypeText => 
			    textService.Format(Messages.timesheet_selection_hourstype_text, textType),

		    TimesheetTextKey.ValidationProjectDepartmentCombinationExists => 
			    textService.Format(Messages.timesheet_validation_projectdepartment_combination_exists, textType),

		    TimesheetTextKey.EditReadyButtonText => 
			    textService.Format(Messages.timesheet_edit_finish_text, textType),

		    TimesheetTextKey.DayDisabledExplanationText => 
			    textService.Format(Messages.timesheet_day_disabled_explanation_text, textType),

		    TimesheetTextKey.DayDisabledExplanationKilometersText => 
			    textService.Format(Messages.timesheet_day_disabled_explanation_kilometers_text, textType),

		    TimesheetTextKey.DeleteCancelText => 
			    textService.Format(Messages.timesheet_delete_cancel_text, textType),

		    TimesheetTextKey.DeleteConfirmText => 
			    textService.Format(Messages.timesheet_delete_confirm_text, textType),

		    TimesheetTextKey.DeleteTitleText => 
			    textService.Format(Messages.timesheet_delete_title_text, textType),

		    TimesheetTextKey.DeleteMessageText => 
			    textService.Format(Messages.timesheet_delete_message_text, textType),

		    TimesheetTextKey.DeleteKilometerMessageText => 
			    textService.Format(Messages.timesheet_delete_message_km_text, textType),

		    TimesheetTextKey.MemoTitleText => 
			    textService.Format(Messages.timesheet_memo_title_text, textType),

		    TimesheetTextKey.MemoReadOnlyTitleText =>
			    textService.Format(Messages.timesheet_memo_readonlytitle_text, textType),

		    TimesheetTextKey.MemoFinishText => 
			    textService.Format(Messages.timesheet_memo_finish_text, textType),

		    TimesheetTextKey.MemoEditHintText => 
			    textService.Format(Messages.timesheet_memo_hint_text, textType),

		    TimesheetTextKey.MoreInformationNoHoursText => 
			    textService.Format(Messages.timesheet_moreinformation_nohours_text, textType),

		    TimesheetTextKey.MoreInformationNoHoursHintText => 
			    textService.Format(Messages.timesheet_moreinformation_nohours_hint_text, textType),

		    TimesheetTextKey.MoreInformationHoursText => 
			    textService.Format(Messages.timesheet_moreinformation_hours_text, textType),

		    TimesheetTextKey.CreatedByAdminText => 
			    textService.Format(Messages.timesheet_createdby_admin_text, textType),

		    TimesheetTextKey.SelectADayText => 
			    textService.Format(Messages.timesheet_edit_selectaday_text, textType),

		    TimesheetTextKey.KilometersPickerText => 
			    textService.Format(Messages.timesheet_edit_kilometers_picker_text, textType),

		    _ =>
			    textService.Get(timesheetText.ToString(), textType)
	    };
    }

	/// <summary>
	/// Title, body and button texts for ActivatedAccountType share the same set of cases. A new
	/// account type needs a case in all three methods to avoid the name-based fallback.
	/// </summary>
	public static string GetTitleText(this ActivatedAccountType accountType, ITextService textService, TextType textType = TextType.Title)
    {
	    // Null service: returns the member name, for example "TwoAccounts". The body and button
	    // resolvers return the same value for that member.
	    if (textService == null)
		    return accountType.ToString();

	    // Six account types, each mapped to an activatedAccount_..._title constant. The discard
	    // arm looks up the member name through Get.
	    return accountType switch
	    {
		    ActivatedAccountType.SendLink => textService.Format(Messages.activatedAccount_SendLink_title, textType),
		    ActivatedAccountType.ReSendLink => textService.Format(Messages.activatedAccount_ReSendLink_title, textType),

		    ActivatedAccountType.ActivationActivated => 
			    textService.Format(Messages.activatedAccount_ActivationActivated_title, textType),

		    ActivatedAccountType.FailedActivation => 
			    textService.Format(Messages.activatedAccount_FailedActivation_title, textType),

		    ActivatedAccountType.TwoAccounts => 
			    textService.Format(Messages.activatedAccount_TwoAccounts_title, textType),

		    ActivatedAccountType.NoActiveActivation => 
			    textService.Format(Messages.activatedAccount_NoActiveActivation_title, textType),

		    _ => 
			    textService.Get(accountType.ToString(), textType),
	    };
    }

	/// <summary>
	/// Applies args to the localized body with string.Format. Placeholders in the text must be
	/// covered by args.
	/// </summary>
	public static string GetBodyText(this ActivatedAccountType accountType, ITextService textService, params object[] args) =>
		accountType.GetBodyText(textService, TextType.Body, args);

	/// <summary>
	/// Resolves the plain body first, then formats it. FormatException occurs when the text expects
	/// more args than were given.
	/// </summary>
	public static string GetBodyText(this ActivatedAccountType accountType, ITextService textService, TextType textType = TextType.Body, params object[] args) =>
		string.Format(accountType.GetBodyText(textService, textType), args);

	/// <summary>
	/// Base body resolver that both params overloads call. The two-argument call inside them binds
	/// here, because C# prefers an overload in normal form over one that needs an empty params
	/// array. That is why the wrappers do not recurse.
	/// </summary>
	public static string GetBodyText(this ActivatedAccountType accountType, ITextService textService, TextType textType = TextType.Body)
    {
	    // Null service: returns the member name. Through the params wrappers, string.Format then
	    // returns that name unchanged, since it holds no placeholders.
	    if (textService == null)
		    return accountType.ToString();

	    // Same six cases as the title switch, with _body constants and Body as the default type.
	    return accountType switch
	    {
		    ActivatedAccountType.SendLink => textService.Format(Messages.activatedAccount_SendLink_body, textType),
		    ActivatedAccountType.ReSendLink => textService.Format(Messages.activatedAccount_ReSendLink_body, textType),

		    ActivatedAccountType.ActivationActivated => 
			    textService.Format(Messages.activatedAccount_ActivationActivated_body, textType),

		    ActivatedAccountType.FailedActivation => 
			    textService.Format(Messages.activatedAccount_FailedActivation_body, textType),

		    ActivatedAccountType.TwoAccounts => 
			    textService.Format(Messages.activatedAccount_TwoAccounts_body, textType),

		    ActivatedAccountType.NoActiveActivation => 
			    textService.Format(Messages.activatedAccount_NoActiveActivation_body, textType),

		    _ =>
			    textService.Get(accountType.ToString(), textType),
	    };
    }

	/// <summary>
	/// Returns the bottom button label for each activation state, defaulting to TextType.Action.
	/// </summary>
	public static string GetButtonButtonText(this ActivatedAccountType accountType, ITextService textService, TextType textType = TextType.Action)
    {
	    // Null service: returns the member name, so a button shows, for example, "SendLink".
	    if (textService == null)
		    return accountType.ToString();

	    // Keys end in _bottom_button. The default type is Action, unlike the Title and Body
	    // defaults of the two sibling resolvers.
	    return accountType switch
	    {
		    ActivatedAccountType.SendLink => textService.Format(Messages.activatedAccount_SendLink_bottom_button, textType),
		    ActivatedAccountType.ReSendLink => textService.Format(Messages.activatedAccount_ReSendLink_bottom_button, textType),

		    ActivatedAccountType.ActivationActivated => 
			    textService.Format(Messages.activatedAccount_ActivationActivated_bottom_button, textType),

		    ActivatedAccountType.FailedActivation => 
			    textService.Format(Messages.activatedAccount_FailedActivation_bottom_button, textType),

		    ActivatedAccountType.TwoAccounts => 
			    textService.Format(Messages.activatedAccount_TwoAccounts_bottom_button, textType),

		    ActivatedAccountType.NoActiveActivation => 
			    textService.Format(Messages.activatedAccount_NoActiveActivation_bottom_button, textType),

		    _ =>
			    textService.Get(accountType.ToString(), textType),
	    };
    }

	/// <summary>
	/// There is no default text type here, so every caller must choose one. Results without a
	/// dedicated key are looked up by their enum name.
	/// </summary>
	public static string GetText(this ApproveExtraShiftResultEnum approveExtra, ITextService textService, TextType textType)
    {
	    // Null service: returns the result name, such as "EmployeeSick".
	    if (textService == null)
		    return approveExtra.ToString();

	    // Every dedicated key shares the prefix shift_extrashift_detail_accepted_error_action_
	    // followed by the member name. Results outside these seven, including any success value
	    // the enum may have, are looked up by name through Get.
	    return approveExtra switch
	    {
		    ApproveExtraShiftResultEnum.EmployeeAlreadyPlanned => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_EmployeeAlreadyPlanned, textType),

		    ApproveExtraShiftResultEnum.ViolationOfWorkingHours => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_ViolationOfWorkingHours, textType),

		    ApproveExtraShiftResultEnum.EmployeeNotEmployed => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_EmployeeNotEmployed, textType),

		    ApproveExtraShiftResultEnum.ShiftProvisioned => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_ShiftProvisioned, textType),

		    ApproveExtraShiftResultEnum.EmployeeSick => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_EmployeeSick, textType),

		    ApproveExtraShiftResultEnum.EmployeeNotEligible => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_EmployeeNotEligible, textType),

		    ApproveExtraShiftResultEnum.Expired => 
			    textService.Format(Messages.shift_extrashift_detail_accepted_error_action_Expired, textType),
			    
		    _ => 
			    textService.Get(approveExtra.ToString(), textType)
	    };
    }

	/// <summary>
	/// Several states share one subtitle. For example, all three Base_ states and the default map
	/// to the "as agreed" text, and Planned and Planned_Event map to the scheduled text. This
	/// method never falls back to a name-based key.
	/// </summary>
	public static string GetText(
		this AvailabilityStates state, 
		ITextService textService, 
		TextType textType = TextType.Default)
    {
	    // Null service: returns the state name. This is the only path of this method that does not
	    // yield one of the subtitle texts.
	    if (textService == null)
		    return state.ToString();

	    // Many states share keys. Available, NotAvailable and Unknown all give the
	    // requestedapproved subtitle, and only NotAvailableRequested gives requestednotapproved.
	    // The discard arm formats asagreed, so a numeric value with no defined member shows the
	    // as-agreed subtitle too.
	    return state switch
	    {
		    AvailabilityStates.Base_Available => 
			    textService.Format(Messages.availability_detail_subtitle_asagreed, textType),

		    AvailabilityStates.Base_NotAvailable => 
			    textService.Format(Messages.availability_detail_subtitle_asagreed, textType),

		    AvailabilityStates.Base_Unknown => 
			    textService.Format(Messages.availability_detail_subtitle_asagreed, textType),

		    AvailabilityStates.Available => 
			    textService.Format(Messages.availability_detail_subtitle_requestedapproved, textType),

		    AvailabilityStates.NotAvailable => 
			    textService.Format(Messages.availability_detail_subtitle_requestedapproved, textType),

		    AvailabilityStates.NotAvailableRequested => 
			    textService.Format(Messages.availability_detail_subtitle_requestednotapproved, textType),

		    AvailabilityStates.Planned => 
			    textService.Format(Messages.availability_detail_subtitle_scheduled, textType),

		    AvailabilityStates.Planned_Event => 
			    textService.Format(Messages.availability_detail_subtitle_scheduled, textType),

		    AvailabilityStates.Unknown => 
			    textService.Format(Messages.availability_detail_subtitle_requestedapproved, textType),

		    AvailabilityStates.Sick => 
			    textService.Format(Messages.availability_detail_subtitle_illnessknown, textType),

		    AvailabilityStates.Still_Sick => 
			    textService.Format(Messages.availability_detail_subtitle_illnessestimated, textType),

			AvailabilityStates.BeenCalled => 
				textService.Format(Messages.availability_detail_subtitle_Afgebeld, textType),

			_ => 
			    textService.Format(Messages.availability_detail_subtitle_asagreed, textType),
	    };
    }

	/// <summary>
	/// MultipleJobs maps to the optional cluster label and LongJobs to the mandatory one. Other
	/// clusters are looked up by name.
	/// </summary>
	public static string GetText(this GoJobTypeCluster goJobTypeCluster, ITextService textService, TextType textType)
    {
	    // Null service: returns the cluster name, for example "LongJobs".
	    if (textService == null)
		    return goJobTypeCluster.ToString();

	    // No default text type exists, so callers must pass one. It is used both for the two tag
	    // labels and for the Get lookup by name.
	    return goJobTypeCluster switch
	    {
		    GoJobTypeCluster.MultipleJobs => 
			    textService.Format(Messages.go_jobMetaData_tag_cluster_optional_label, textType),

		    GoJobTypeCluster.LongJobs =>
			    textService.Format(Messages.go_jobMetaData_tag_cluster_mandatory_label, textType),
		    
		    _ =>
			    textService.Get(goJobTypeCluster.ToString(), textType)
	    };
    }

	/// <summary>
	/// Unknown is formatted using its own name as the key. Unlisted history types go through Get
	/// with the name.
	/// </summary>
	public static string GetText(this ShiftHistoryType historyType, ITextService textService, TextType textType = TextType.Label)
	{
		// Null service: returns the history type name. The default TextType is Label here, unlike
		// most other resolvers.
		if (textService == null) return historyType.ToString();

		// Seven history types have shifthistoryitem_historytype_ constants. Unknown passes the
		// literal "Unknown" to Format. The discard arm passes a name to Get, so the two fallbacks
		// go through different service methods.
		return historyType switch
		{
			ShiftHistoryType.CalledUp => textService.Format(Messages.shifthistoryitem_historytype_CalledUp, textType),

			ShiftHistoryType.Confirmed => textService.Format(Messages.shifthistoryitem_historytype_Confirmed, textType),

			ShiftHistoryType.Accepted => textService.Format(Messages.shifthistoryitem_historytype_Accepted, textType),

			ShiftHistoryType.Rejected => textService.Format(Messages.shifthistoryitem_historytype_Rejected, textType),

			ShiftHistoryType.Cancelled => textService.Format(Messages.shifthistoryitem_historytype_Cancelled, textType),

			ShiftHistoryType.ChangedCalledUp => textService.Format(Messages.shifthistoryitem_historytype_ChangedCalledUp, textType),

			ShiftHistoryType.ChangedShift => textService.Format(Messages.shifthistoryitem_historytype_ChangedShift, textType),

			ShiftHistoryType.Unknown => textService.Format(historyType.ToString(), textType),

			_ => textService.Get(historyType.ToString(), textType)
		};
	}

	/// <summary>
	/// The listed languages are resolved without passing textType. The parameter only affects
	/// unlisted languages.
	/// </summary>
	public static string GetText(this LanguageType language, ITextService textService, TextType textType = TextType.Default)
	{
		// Null service: returns the language name, for example "Polish".
		if (textService == null) return language.ToString();

		// Dutch, English and Polish call the one-argument Format overload, so textType has no
		// effect on them. Any other language is looked up by its name through Get with textType.
		return language switch
		{
			LanguageType.Dutch => textService.Format(Messages.language_Dutch_text),

			LanguageType.English => textService.Format(Messages.language_English_text),

			LanguageType.Polish => textService.Format(Messages.language_Polish_text),

			_ => textService.Get(language.ToString(), textType)
		};
	}


	/// <summary>
	/// Each subject resolves to its own subject text.
	/// </summary>
	public static string GetSubjectText(this Model.Support.Enums.SupportFeedbackSubject subject, ITextService textService, TextType textType = TextType.Default)
    {
	    // Null service: returns the subject name, for example "Finance".
	    if (textService == null) return subject.ToString();

	    // Ten subjects map to support_contact_form_subject_ constants whose suffix equals the
	    // member name. A member added to SupportFeedbackSubject without an arm here goes to Get
	    // with its name.
	    return subject switch
	    {
		    Model.Support.Enums.SupportFeedbackSubject.Schedule => 
			    textService.Format(Messages.support_contact_form_subject_Schedule, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Availability => 
			    textService.Format(Messages.support_contact_form_subject_Availability, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Timesheet =>
			    textService.Format(Messages.support_contact_form_subject_Timesheet, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Finance => 
			    textService.Format(Messages.support_contact_form_subject_Finance, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Home => 
			    textService.Format(Messages.support_contact_form_subject_Home, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Message => 
			    textService.Format(Messages.support_contact_form_subject_Message, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Go => 
			    textService.Format(Messages.support_contact_form_subject_Go, textType),

		    Model.Support.Enums.SupportFeedbackSubject.NewFunctionality => 
			    textService.Format(Messages.support_contact_form_subject_NewFunctionality, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Other => 
			    textService.Format(Messages.support_contact_form_subject_Other, textType),

		    Model.Support.Enums.SupportFeedbackSubject.Vacancy => 
			    textService.Format(Messages.support_contact_form_subject_Vacancy, textType),
			    
		    _ =>
			    textService.Get(subject.ToString(), textType)
	    };
    }
	
	/// <summary>
	/// Each shift title status has a dedicated key, and TextType.Title is the default.
	/// </summary>
	public static string GetText(this ShiftTitleStatus status, ITextService textService, TextType textType = TextType.Title)
	{
	    // Null service: returns the status name. The default type for the resolved text is Title.
	    if (textService == null)
		    return status.ToString();

	    // Eight statuses use shift_titlestatus_..._text constants with lowercase suffixes. Any
	    // other status, such as a default or unset member if the enum has one, goes to Get by
	    // name.
	    return status switch
	    {
		    ShiftTitleStatus.Confirmed => textService.Format(Messages.shift_titlestatus_confirmed_text, textType),

		    ShiftTitleStatus.Accepted => textService.Format(Messages.shift_titlestatus_accepted_text, textType),

		    ShiftTitleStatus.Rejected => textService.Format(Messages.shift_titlestatus_rejected_text, textType),

		    ShiftTitleStatus.Cancelled => textService.Format(Messages.shift_titlestatus_cancelled_text, textType),

		    ShiftTitleStatus.TimeChanged => textService.Format(Messages.shift_titlestatus_timechanged_text, textType),

		    ShiftTitleStatus.LocationChanged => textService.Format(Messages.shift_titlestatus_locationchanged_text, textType),

		    ShiftTitleStatus.ShiftChanged => textService.Format(Messages.shift_titlestatus_shiftchanged_text, textType),

		    ShiftTitleStatus.TaskChanged => textService.Format(Messages.shift_titlestatus_taskchanged_text, textType),

		    _ => textService.Get(status.ToString(), textType)
	    };
	}
    
	/// <summary>
	/// With no text service, this returns the derived key, such as
	/// "message_GoJobsAvailable_messageTitle", rather than the enum name.
	/// </summary>
	public static string GetTitleTextFromMessageType(this Model.Messages.Home.HomeMessageType messageType, ITextService textService, TextType textType = TextType.Title)
    {
	    // The fallback is the derived title key, not the name. GoJobsAvailable returns
	    // "message_GoJobsAvailable_messageTitle".
	    if (textService == null)
		    return messageType.GetTitleKey();
	    
	    // Six home types have dedicated title constants. Anything else, such as
	    // HomeMessageType.Unknown, goes to Get with "message_Unknown_messageTitle" and the
	    // caller's textType.
	    return messageType switch
	    {
		    Model.Messages.Home.HomeMessageType.GoJobRequestApproved =>
			    textService.Format(Messages.message_GoJobRequestApproved_messageTitle, textType),

		    Model.Messages.Home.HomeMessageType.GoJobRequestRejected =>
			    textService.Format(Messages.message_GoJobRequestRejected_messageTitle, textType),

		    Model.Messages.Home.HomeMessageType.GoJobRequestRejectedByUser =>
			    textService.Format(Messages.message_GoJobRequestRejectedByUser_messageTitle, textType),

		    Model.Messages.Home.HomeMessageType.GoJobsAvailable =>
			    textService.Format(Messages.message_GoJobsAvailable_messageTitle, textType),

		    Model.Messages.Home.HomeMessageType.GoLastMinuteJobAvailable =>
			    textService.Format(Messages.message_GoLastMinuteJobAvailable_messageTitle, textType),

		    Model.Messages.Home.HomeMessageType.ExtraShiftsAvailable =>
			    textService.Format(Messages.message_ExtraShiftsAvailable_messageTitle, textType),

		    _ =>
			    textService.Get(messageType.GetTitleKey(), textType)
	    };
    }

	/// <summary>
	/// Unlisted inbox types never use their own key here. They always get the free-message title,
	/// resolved without the passed textType.
	/// </summary>
	public static string GetTitleTextFromMessageType(this InboxMessageType messageType, ITextService textService, TextType textType = TextType.Title)
    {
	    // Null service: returns the derived key, for example "message_NewSchedule_messageTitle".
	    // With a service present, unlisted types never reach that key.
	    if (textService == null)
		    return messageType.GetTitleKey();
	    
	    // PlanningRecoveryCalledTooLate shares the ScheduleChanged title constant. The CallUp
	    // types and ShiftChanged have action cases further down but no title case here, so their
	    // title is the free-message title. The discard arm calls the one-argument Format, so the
	    // caller's textType is not applied there.
	    return messageType switch
	    {
		    InboxMessageType.GoJobRequestApproved =>
			    textService.Format(Messages.message_GoJobRequestApproved_messageTitle, textType),

		    InboxMessageType.GoJobRequestRejected =>
			    textService.Format(Messages.message_GoJobRequestRejected_messageTitle, textType),

		    InboxMessageType.GoJobRequestRejectedByUser =>
			    textService.Format(Messages.message_GoJobRequestRejectedByUser_messageTitle, textType),

		    InboxMessageType.GoJobsAvailable =>
			    textService.Format(Messages.message_GoJobsAvailable_messageTitle, textType),

		    InboxMessageType.GoLastMinuteJobAvailable =>
			    textService.Format(Messages.message_GoLastMinuteJobAvailable_messageTitle, textType),

		    InboxMessageType.GoRegistrationCallbackRequest =>
			    textService.Format(Messages.message_GoRegistrationCallbackRequest_messageTitle, textType),

		    InboxMessageType.GoRegistrationCallbackRequestPhone =>
			    textService.Format(Messages.message_GoRegistrationCallbackRequestPhone_messageTitle, textType),

		    InboxMessageType.GoRegistrationApproved =>
			    textService.Format(Messages.message_GoRegistrationApproved_messageTitle, textType),

		    InboxMessageType.GoRegistrationRejected =>
			    textService.Format(Messages.message_GoRegistrationRejected_messageTitle, textType),

		    InboxMessageType.PaymentMessage =>
			    textService.Format(Messages.message_PaymentMessage_messageTitle, textType),

		    InboxMessageType.AvailabilityApproved =>
			    textService.Format(Messages.message_AvailabilityApproved_messageTitle, textType),

		    InboxMessageType.AvailabilityRequestForCapacityCheck => 
			    textService.Format(Messages.message_AvailabilityRequestForCapacityCheck_messageTitle, textType),

		    InboxMessageType.AvailabilityRejected => 
			    textService.Format(Messages.message_AvailabilityRejected_messageTitle, textType),

		    InboxMessageType.AvailabilityRequest => 
			    textService.Format(Messages.message_AvailabilityRequest_messageTitle, textType),

		    InboxMessageType.ScheduleStartTimeChanged =>
			    textService.Format(Messages.message_ScheduleStartTimeChanged_messageTitle, textType),

		    InboxMessageType.ScheduleEndTimeChanged =>
			    textService.Format(Messages.message_ScheduleEndTimeChanged_messageTitle, textType),

		    InboxMessageType.PlanningInfoSharingPolicyChanged =>
			    textService.Format(Messages.message_PlanningInfoSharingPolicyChanged_messageTitle, textType),

		    InboxMessageType.NewSchedule =>
			    textService.Format(Messages.message_NewSchedule_messageTitle, textType),

		    InboxMessageType.PlanningRecoveryCalledTooLate =>
			    textService.Format(Messages.message_ScheduleChanged_messageTitle, textType),

		    InboxMessageType.ExtraShiftsAvailable =>
			    textService.Format(Messages.message_ExtraShiftsAvailable_messageTitle, textType),
			    
		    InboxMessageType.OnboardingReminder =>
			    textService.Format(Messages.message_OnboardingReminder_messageTitle, textType),

		    InboxMessageType.OnboardingInvalidID =>
			    textService.Format(Messages.message_OnboardingInvalidID_messageTitle, textType),

		    InboxMessageType.OnboardingValidID =>
			    textService.Format(Messages.message_OnboardingValidID_messageTitle, textType),

		    InboxMessageType.OnboardingSigningExpired =>
			    textService.Format(Messages.message_OnboardingSigningExpired_messageTitle, textType),

		    InboxMessageType.OnboardingFinalizeDelay =>
			    textService.Format(Messages.message_OnboardingFinalizeDelay_messageTitle, textType),

		    InboxMessageType.OnboardingMatchingInvalid =>
			    textService.Format(Messages.message_OnboardingMatchingInvalid_messageTitle, textType),

		    InboxMessageType.OnboardingFinished =>
			    textService.Format(Messages.message_OnboardingFinished_messageTitle, textType),

		    InboxMessageType.OnboardingExpired =>
			    textService.Format(Messages.message_OnboardingExpired_messageTitle, textType),

		    InboxMessageType.OnboardingRevoked =>
			    textService.Format(Messages.message_OnboardingRevoked_messageTitle, textType),

		    InboxMessageType.OnboardingFailed =>
			    textService.Format(Messages.message_OnboardingFailed_messageTitle, textType),

		    InboxMessageType.GoFreeMessage =>
			    textService.Format(Messages.message_GoFreeMessage_messageTitle, textType),

		    InboxMessageType.FreeMessage
		    => textService.Format(Messages.message_FreeMessage_messageTitle, textType),
		    
		    _ =>
			    //Fallback, know it's a free message
			    textService.Format(Messages.message_FreeMessage_messageTitle)
	    };
    }


	/// <summary>
	/// HealthMaternity, Go, GoWait and WhatsNewNotificationSettings all share the UserMessage
	/// title. Unlisted types are formatted from the key built by GetTitleKey.
	/// </summary>
	public static string GetTitleTextFromMessageType(this NotificationMessageType messageType, ITextService textService, TextType textType = TextType.Title)
    {
	    // Null service: returns the derived title key, for example "message_GoWait_messageTitle".
	    if (textService == null)
		    return messageType.GetTitleKey();
	    
	    // Five types share the UserMessage title. The discard arm uses Format, not Get, on the
	    // derived key. OnboardingExpired, which has a body case but no title case, therefore
	    // resolves through Format("message_OnboardingExpired_messageTitle", textType).
	    return messageType switch
	    {
		    NotificationMessageType.UserMessage =>
			    textService.Format(Messages.message_UserMessage_messageTitle, textType),

		    NotificationMessageType.HealthMaternity =>
			    textService.Format(Messages.message_UserMessage_messageTitle, textType),

		    NotificationMessageType.Go =>
			    textService.Format(Messages.message_UserMessage_messageTitle, textType),

		    NotificationMessageType.GoWait =>
			    textService.Format(Messages.message_UserMessage_messageTitle, textType),

		    NotificationMessageType.WhatsNewNotificationSettings =>
			    textService.Format(Messages.message_UserMessage_messageTitle, textType),

		    NotificationMessageType.StudentRequestApproved =>
			    textService.Format(Messages.message_StudentRequestApproved_messageTitle, textType),

		    NotificationMessageType.StudentRequestRejected =>
			    textService.Format(Messages.message_StudentRequestRejected_messageTitle, textType),

		    NotificationMessageType.StudentJobsAvailable =>
			    textService.Format(Messages.message_StudentJobsAvailable_messageTitle, textType),

		    NotificationMessageType.GoRegistrationApproved =>
			    textService.Format(Messages.message_GoRegistrationApproved_messageTitle, textType),

		    NotificationMessageType.GoRegistrationRejected =>
			    textService.Format(Messages.message_GoRegistrationRejected_messageTitle, textType),

		    NotificationMessageType.PaymentMessage =>
			    textService.Format(Messages.message_PaymentMessage_messageTitle, textType),

		    NotificationMessageType.AvailDeviatedNotAvailableApproved =>
			    textService.Format(Messages.message_AvailDeviatedNotAvailableApproved_messageTitle, textType),

		    NotificationMessageType.AvailDeviatedNotAvailableRejected =>
			    textService.Format(Messages.message_AvailDeviatedNotAvailableRejected_messageTitle, textType),

		    NotificationMessageType.EmployeeAvailabilityRequest => 
			    textService.Format(Messages.message_EmployeeAvailabilityRequest_messageTitle, textType),
		    
		    NotificationMessageType.EmployeeChangedStartTime => 
			    textService.Format(Messages.message_EmployeeChangedStartTime_messageTitle, textType),
		    
		    NotificationMessageType.EmployeeChangedEndTime => 
			    textService.Format(Messages.message_EmployeeChangedEndTime_messageTitle, textType),
		    
		    NotificationMessageType.EmployeeInfoSharingPolicyChanged => 
			    textService.Format(Messages.message_EmployeeInfoSharingPolicyChanged_messageTitle, textType),
		    
		    NotificationMessageType.EmployeeNewRosterReady => 
			    textService.Format(Messages.message_EmployeeNewRosterReady_messageTitle, textType),
		    
		    NotificationMessageType.EmployeeRosterChanged => 
			    textService.Format(Messages.message_EmployeeRosterChanged_messageTitle, textType),
		    
		    NotificationMessageType.EmployeeRecoveryTooLateCalled => 
			    textService.Format(Messages.message_EmployeeRecoveryTooLateCalled_messageTitle, textType),

		    NotificationMessageType.FreeMessage => 
			    textService.Format(Messages.message_FreeMessage_messageTitle, textType),
			    
		    NotificationMessageType.OnboardingStart =>
			    textService.Format(Messages.message_OnboardingStart_messageTitle, textType),

		    NotificationMessageType.OnboardingReminder =>
			    textService.Format(Messages.message_OnboardingReminder_messageTitle, textType),

		    NotificationMessageType.OnboardingInvalidID =>
			    textService.Format(Messages.message_OnboardingInvalidID_messageTitle, textType),

		    NotificationMessageType.OnboardingValidID =>
			    textService.Format(Messages.message_OnboardingValidID_messageTitle, textType),

		    NotificationMessageType.OnboardingSigningExpired =>
			    textService.Format(Messages.message_OnboardingSigningExpired_messageTitle, textType),

		    NotificationMessageType.OnboardingFinalizeDelay =>
			    textService.Format(Messages.message_OnboardingFinalizeDelay_messageTitle, textType),

		    NotificationMessageType.OnboardingMatchingInvalid =>
			    textService.Format(Messages.message_OnboardingMatchingInvalid_messageTitle, textType),

		    NotificationMessageType.OnboardingFinished =>
			    textService.Format(Messages.message_OnboardingFinished_messageTitle, textType),

		    NotificationMessageType.OnboardingRevoked =>
			    textService.Format(Messages.message_OnboardingRevoked_messageTitle, textType),

		    NotificationMessageType.OnboardingFailed =>
			    textService.Format(Messages.message_OnboardingFailed_messageTitle, textType),

		    _ =>
			    textService.Format(messageType.GetTitleKey(), textType)
	    };
    }


	/// <summary>
	/// With no text service, this returns the enum name, unlike the inbox and notification body
	/// methods, which return the derived body key.
	/// </summary>
	public static string GetBodyTextFromMessageType(this Model.Messages.Home.HomeMessageType messageType, ITextService textService, TextType textType = TextType.Body)
	{
		// Null service: returns the member name, for example "GoJobsAvailable". The sibling inbox
		// and notification body resolvers return a derived key instead.
		if (textService == null) return messageType.ToString();

		// Six home types map to their message_..._messageText constants with the caller's
		// textType, which defaults to Body.
		return messageType switch
		{
			Model.Messages.Home.HomeMessageType.GoJobRequestApproved => 
				textService.Format(Messages.message_GoJobRequestApproved_messageText, textType),

			Model.Messages.Home.HomeMessageType.GoJobRequestRejected =>
				textService.Format(Messages.message_GoJobRequestRejected_messageText, textType),

			Model.Messages.Home.HomeMessageType.GoJobRequestRejectedByUser =>
				textService.Format(Messages.message_GoJobRequestRejectedByUser_messageText, textType),

			Model.Messages.Home.HomeMessageType.GoJobsAvailable =>
				textService.Format(Messages.message_GoJobsAvailable_messageText, textType),

			Model.Messages.Home.HomeMessageType.GoLastMinuteJobAvailable =>
				textService.Format(Messages.message_GoLastMinuteJobAvailable_messageText, textType),

			Model.Messages.Home.HomeMessageType.ExtraShiftsAvailable =>
				textService.Format(Messages.message_ExtraShiftsAvailable_messageText, textType),

			_ =>
				textService.Get(messageType.GetTitleKey(), textType)
		};
	}

	/// <summary>
	/// Unlisted inbox types are looked up by the key from GetBodyKey. For example, CallUpNew gives
	/// "message_CallUpNew_messageText".
	/// </summary>
	public static string GetBodyTextFromMessageType(this InboxMessageType messageType, ITextService textService, TextType textType = TextType.Body)
    {
	    // Null service: returns the derived body key, for example
	    // "message_PaymentMessage_messageText".
	    if (textService == null)
		    return messageType.GetBodyKey();

	    // PlanningRecoveryCalledTooLate uses the ScheduleChanged body, matching its title and
	    // action. AvailabilityRejected, AvailabilityRequest, AvailabilityRequestForCapacityCheck,
	    // PlanningInfoSharingPolicyChanged, GoRegistrationCallbackRequestPhone, GoFreeMessage and
	    // FreeMessage have title cases but none here. Their body texts must therefore exist under
	    // derived keys such as "message_AvailabilityRejected_messageText".
	    return messageType switch
	    {
		    InboxMessageType.GoJobRequestApproved =>
			    textService.Format(Messages.message_GoJobRequestApproved_messageText, textType),

		    InboxMessageType.GoJobRequestRejected =>
			    textService.Format(Messages.message_GoJobRequestRejected_messageText, textType),

		    InboxMessageType.GoJobRequestRejectedByUser =>
			    textService.Format(Messages.message_GoJobRequestRejectedByUser_messageText, textType),

		    InboxMessageType.GoJobsAvailable =>
			    textService.Format(Messages.message_GoJobsAvailable_messageText, textType),

		    InboxMessageType.GoLastMinuteJobAvailable =>
			    textService.Format(Messages.message_GoLastMinuteJobAvailable_messageText, textType),

		    InboxMessageType.GoRegistrationCallbackRequest =>
			    textService.Format(Messages.message_GoRegistrationCallbackRequest_messageText, textType),

		    InboxMessageType.GoRegistrationApproved =>
			    textService.Format(Messages.message_GoRegistrationApproved_messageText, textType),

		    InboxMessageType.GoRegistrationRejected =>
			    textService.Format(Messages.message_GoRegistrationRejected_messageText, textType),

		    InboxMessageType.PaymentMessage =>
			    textService.Format(Messages.message_PaymentMessage_messageText, textType),

		    InboxMessageType.AvailabilityApproved =>
			    textService.Format(Messages.message_AvailabilityApproved_messageText, textType),

		    InboxMessageType.ScheduleStartTimeChanged =>
			    textService.Format(Messages.message_ScheduleStartTimeChanged_messageText, textType),

		    InboxMessageType.ScheduleEndTimeChanged =>
			    textService.Format(Messages.message_ScheduleEndTimeChanged_messageText, textType),

		    InboxMessageType.NewSchedule =>
			    textService.Format(Messages.message_NewSchedule_messageText, textType),

		    InboxMessageType.PlanningRecoveryCalledTooLate =>
			    textService.Format(Messages.message_ScheduleChanged_messageText, textType),

		    InboxMessageType.ExtraShiftsAvailable =>
			    textService.Format(Messages.message_ExtraShiftsAvailable_messageText, textType),
			    
		    InboxMessageType.OnboardingReminder =>
			    textService.Format(Messages.message_OnboardingReminder_messageText, textType),

		    InboxMessageType.OnboardingInvalidID =>
			    textService.Format(Messages.message_OnboardingInvalidID_messageText, textType),

		    InboxMessageType.OnboardingValidID =>
			    textService.Format(Messages.message_OnboardingValidID_messageText, textType),

		    InboxMessageType.OnboardingSigningExpired =>
			    textService.Format(Messages.message_OnboardingSigningExpired_messageText, textType),

		    InboxMessageType.OnboardingFinalizeDelay =>
			    textService.Format(Messages.message_OnboardingFinalizeDelay_messageText, textType),

		    InboxMessageType.OnboardingMatchingInvalid =>
			    textService.Format(Messages.message_OnboardingMatchingInvalid_messageText, textType),

		    InboxMessageType.OnboardingFinished =>
			    textService.Format(Messages.message_OnboardingFinished_messageText, textType),

		    InboxMessageType.OnboardingExpired =>
			    textService.Format(Messages.message_OnboardingExpired_messageText, textType),

		    InboxMessageType.OnboardingRevoked =>
			    textService.Format(Messages.message_OnboardingRevoked_messageText, textType),

		    InboxMessageType.OnboardingFailed =>
			    textService.Format(Messages.message_OnboardingFailed_messageText, textType),
			    
		    _ =>
			    textService.Get(messageType.GetBodyKey(), textType)
	    };
    }

	/// <summary>
	/// Notification types without a dedicated case, such as UserMessage, resolve through the
	/// derived body key.
	/// </summary>
	public static string GetBodyTextFromMessageType(this NotificationMessageType messageType, ITextService textService, TextType textType = TextType.Body)
    {
	    // Null service: returns the derived body key, for example
	    // "message_OnboardingStart_messageText".
	    if (textService == null)
		    return messageType.GetBodyKey();

	    // AvailDeviatedNotAvailableRejected, EmployeeAvailabilityRequest,
	    // EmployeeRecoveryTooLateCalled and FreeMessage have title cases but no body case. Like
	    // the five types that share the UserMessage title, they resolve through Get with the
	    // derived key, for example "message_FreeMessage_messageText".
	    return messageType switch
	    {
		    NotificationMessageType.StudentRequestApproved =>
			    textService.Format(Messages.message_StudentRequestApproved_messageText, textType),

		    NotificationMessageType.StudentRequestRejected =>
			    textService.Format(Messages.message_StudentRequestRejected_messageText, textType),

		    NotificationMessageType.StudentJobsAvailable =>
			    textService.Format(Messages.message_StudentJobsAvailable_messageText, textType),

		    NotificationMessageType.GoRegistrationApproved =>
			    textService.Format(Messages.message_GoRegistrationApproved_messageText, textType),

		    NotificationMessageType.GoRegistrationRejected =>
			    textService.Format(Messages.message_GoRegistrationRejected_messageText, textType),

		    NotificationMessageType.PaymentMessage =>
			    textService.Format(Messages.message_PaymentMessage_messageText, textType),

		    NotificationMessageType.AvailDeviatedNotAvailableApproved =>
			    textService.Format(Messages.message_AvailDeviatedNotAvailableApproved_messageText, textType),

		    NotificationMessageType.EmployeeChangedStartTime => 
			    textService.Format(Messages.message_EmployeeChangedStartTime_messageText, textType),
		    
		    NotificationMessageType.EmployeeChangedEndTime => 
			    textService.Format(Messages.message_EmployeeChangedEndTime_messageText, textType),
		    
		    NotificationMessageType.EmployeeInfoSharingPolicyChanged => 
			    textService.Format(Messages.message_EmployeeInfoSharingPolicyChanged_messageText, textType),
		    
		    NotificationMessageType.EmployeeNewRosterReady => 
			    textService.Format(Messages.message_EmployeeNewRosterReady_messageText, textType),
		    
		    NotificationMessageType.EmployeeRosterChanged => 
			    textService.Format(Messages.message_EmployeeRosterChanged_messageText, textType),
			    
		    NotificationMessageType.OnboardingStart =>
			    textService.Format(Messages.message_OnboardingStart_messageText, textType),

		    NotificationMessageType.OnboardingReminder =>
			    textService.Format(Messages.message_OnboardingReminder_messageText, textType),

		    NotificationMessageType.OnboardingInvalidID =>
			    textService.Format(Messages.message_OnboardingInvalidID_messageText, textType),

		    NotificationMessageType.OnboardingValidID =>
			    textService.Format(Messages.message_OnboardingValidID_messageText, textType),

		    NotificationMessageType.OnboardingSigningExpired =>
			    textService.Format(Messages.message_OnboardingSigningExpired_messageText, textType),

		    NotificationMessageType.OnboardingFinalizeDelay =>
			    textService.Format(Messages.message_OnboardingFinalizeDelay_messageText, textType),

		    NotificationMessageType.OnboardingMatchingInvalid =>
			    textService.Format(Messages.message_OnboardingMatchingInvalid_messageText, textType),

		    NotificationMessageType.OnboardingFinished =>
			    textService.Format(Messages.message_OnboardingFinished_messageText, textType),

		    NotificationMessageType.OnboardingExpired =>
			    textService.Format(Messages.message_OnboardingExpired_messageText, textType),

		    NotificationMessageType.OnboardingRevoked =>
			    textService.Format(Messages.message_OnboardingRevoked_messageText, textType),

		    NotificationMessageType.OnboardingFailed =>
			    textService.Format(Messages.message_OnboardingFailed_messageText, textType),

		    _ =>
			    textService.Get(messageType.GetBodyKey(), textType)
	    };
    }

	/// <summary>
	/// Unknown is looked up by its plain enum name rather than by the derived action key.
	/// </summary>
	public static string GetActionTextFromMessageType(this Model.Messages.Home.HomeMessageType messageType, ITextService textService, TextType textType = TextType.Action)
	{
		// Null service: returns the derived action key, for example
		// "message_GoJobRequestApproved_actionText".
		if (textService == null) return messageType.GetActionKey();

		// Unknown is matched before the discard arm, so its lookup key is "Unknown" and not
		// "message_Unknown_actionText". Moving that arm below the discard would leave it
		// unreachable, and the compiler reports that as an error.
		return messageType switch
		{
			Model.Messages.Home.HomeMessageType.GoJobRequestApproved =>
				textService.Format(Messages.message_GoJobRequestApproved_actionText, textType),

			Model.Messages.Home.HomeMessageType.GoJobRequestRejected =>
				textService.Format(Messages.message_GoJobRequestRejected_actionText, textType),

			Model.Messages.Home.HomeMessageType.GoJobRequestRejectedByUser =>
				textService.Format(Messages.message_GoJobRequestRejectedByUser_actionText, textType),

			Model.Messages.Home.HomeMessageType.GoJobsAvailable =>
				textService.Format(Messages.message_GoJobsAvailable_actionText, textType),

			Model.Messages.Home.HomeMessageType.GoLastMinuteJobAvailable =>
				textService.Format(Messages.message_GoLastMinuteJobAvailable_actionText, textType),

			Model.Messages.Home.HomeMessageType.ExtraShiftsAvailable =>
				textService.Format(Messages.message_ExtraShiftsAvailable_actionText, textType),

			Model.Messages.Home.HomeMessageType.Unknown => textService.Get(messageType.ToString(), textType),

			_ =>
				textService.Get(messageType.GetActionKey(), textType)
		};
	}

	/// <summary>
	/// Unlisted inbox types resolve through the derived action key, such as
	/// "message_FreeMessage_actionText".
	/// </summary>
	public static string GetActionTextFromMessageType(this InboxMessageType messageType, ITextService textService, TextType textType = TextType.Action)
    {
	    // Null service: returns the derived action key, for example
	    // "message_ShiftChanged_actionText".
	    if (textService == null)
		    return messageType.GetActionKey();

	    // CallUpNew, CallUpChanged, CallUpCancelled and ShiftChanged have dedicated action
	    // constants here but no title or body arms. OnboardingFinished, OnboardingExpired,
	    // OnboardingRevoked, OnboardingFailed and FreeMessage have no action arm, so they use
	    // derived keys such as "message_OnboardingFinished_actionText".
	    return messageType switch
	    {
		    InboxMessageType.GoJobRequestApproved =>
			    textService.Format(Messages.message_GoJobRequestApproved_actionText, textType),

		    InboxMessageType.GoJobRequestRejected =>
			    textService.Format(Messages.message_GoJobRequestRejected_actionText, textType),

		    InboxMessageType.GoJobRequestRejectedByUser =>
			    textService.Format(Messages.message_GoJobRequestRejectedByUser_actionText, textType),

		    InboxMessageType.GoJobsAvailable =>
			    textService.Format(Messages.message_GoJobsAvailable_actionText, textType),

		    InboxMessageType.GoLastMinuteJobAvailable =>
			    textService.Format(Messages.message_GoLastMinuteJobAvailable_actionText, textType),

		    InboxMessageType.GoRegistrationCallbackRequest =>
			    textService.Format(Messages.message_GoRegistrationCallbackRequest_actionText, textType),

		    InboxMessageType.PaymentMessage =>
			    textService.Format(Messages.message_PaymentMessage_actionText, textType),

		    InboxMessageType.AvailabilityApproved =>
			    textService.Format(Messages.message_AvailabilityApproved_actionText, textType),

		    InboxMessageType.AvailabilityRequestForCapacityCheck => 
			    textService.Format(Messages.message_AvailabilityRequestForCapacityCheck_actionText, textType),

		    InboxMessageType.AvailabilityRejected => 
			    textService.Format(Messages.message_AvailabilityRejected_actionText, textType),

		    InboxMessageType.ScheduleStartTimeChanged =>
			    textService.Format(Messages.message_ScheduleStartTimeChanged_actionText, textType),

		    InboxMessageType.ScheduleEndTimeChanged =>
			    textService.Format(Messages.message_ScheduleEndTimeChanged_actionText, textType),

		    InboxMessageType.NewSchedule =>
			    textService.Format(Messages.message_NewSchedule_actionText, textType),

		    InboxMessageType.PlanningRecoveryCalledTooLate =>
			    textService.Format(Messages.message_ScheduleChanged_actionText, textType),

		    InboxMessageType.ExtraShiftsAvailable =>
			    textService.Format(Messages.message_ExtraShiftsAvailable_actionText, textType),

		    InboxMessageType.CallUpNew =>
			    textService.Format(Messages.message_CallUpNew_actionText, textType),

		    InboxMessageType.CallUpChanged =>
			    textService.Format(Messages.message_CallUpChanged_actionText, textType),

		    InboxMessageType.CallUpCancelled =>
			    textService.Format(Messages.message_CallUpCancelled_actionText, textType),

		    InboxMessageType.ShiftChanged =>
			    textService.Format(Messages.message_ShiftChanged_actionText, textType),
			    
		    InboxMessageType.OnboardingReminder =>
			    textService.Format(Messages.message_OnboardingReminder_actionText, textType),

		    InboxMessageType.OnboardingInvalidID =>
			    textService.Format(Messages.message_OnboardingInvalidID_actionText, textType),

		    InboxMessageType.OnboardingValidID =>
			    textService.Format(Messages.message_OnboardingValidID_actionText, textType),

		    InboxMessageType.OnboardingSigningExpired =>
			    textService.Format(Messages.message_OnboardingSigningExpired_actionText, textType),

		    InboxMessageType.OnboardingFinalizeDelay =>
			    textService.Format(Messages.message_OnboardingFinalizeDelay_actionText, textType),

		    InboxMessageType.OnboardingMatchingInvalid =>
			    textService.Format(Messages.message_OnboardingMatchingInvalid_actionText, textType),

		    InboxMessageType.GoFreeMessage =>
			    textService.Format(Messages.message_GoFreeMessage_actionText, textType),
			    
		    _ =>
			    textService.Get(messageType.GetActionKey(), textType)
	    };
    }

	/// <summary>
	/// The enum is formatted by name. A numeric value with no defined member yields its digits
	/// instead, for example "message_42_messageTitle".
	/// </summary>
	public static string GetTitleKey(this Model.Messages.Home.HomeMessageType type) => string.Format(BaseTitleTextKey, type);

	/// <summary>
	/// In this class, the inbox title key is returned only by the null-service branch. With a
	/// service present, unlisted inbox types get the free-message title instead.
	/// </summary>
	public static string GetTitleKey(this InboxMessageType type) => string.Format(BaseTitleTextKey, type);

	/// <summary>
	/// Serves as the null-service return and as the Format fallback in the notification title
	/// resolver. HealthMaternity gives "message_HealthMaternity_messageTitle".
	/// </summary>
	public static string GetTitleKey(this NotificationMessageType type) => string.Format(BaseTitleTextKey, type);

    /// <summary>
    /// Builds the body key from the member name. GoJobsAvailable gives
    /// "message_GoJobsAvailable_messageText", and a numeric value with no defined member gives its
    /// digits.
    /// </summary>
    public static string GetBodyKey(this Model.Messages.Home.HomeMessageType type) => string.Format(BaseBodyTextKey, type);

	/// <summary>
	/// Used for both the null return and the Get fallback of the inbox body resolver. NewSchedule
	/// gives "message_NewSchedule_messageText".
	/// </summary>
	public static string GetBodyKey(this InboxMessageType type) => string.Format(BaseBodyTextKey, type);

	/// <summary>
	/// Used for the null return and the Get fallback of the notification body resolver. UserMessage
	/// gives "message_UserMessage_messageText".
	/// </summary>
	public static string GetBodyKey(this NotificationMessageType type) => string.Format(BaseBodyTextKey, type);

	/// <summary>
	/// Notification types have no action key helper in this class.
	/// </summary>
	public static string GetActionKey(this Model.Messages.Home.HomeMessageType type) => string.Format(BaseActionTextKey, type);

	/// <summary>
	/// Used for the null return and the discard arm of the inbox action resolver. GoFreeMessage's
	/// arm uses a constant instead, but FreeMessage gets "message_FreeMessage_actionText" from
	/// here.
	/// </summary>
	public static string GetActionKey(this InboxMessageType type) => string.Format(BaseActionTextKey, type);

	/// <summary>
	/// Unlisted menu item types return an empty string rather than a name-based lookup, so a new
	/// menu item shows no title until it gets a case here.
	/// </summary>
	public static string GetMenuTitle(this SettingsOverViewMenuItemType menuItemType, ITextService textService, TextType textType = TextType.Action)
    {
	    // Null service: returns the member name, for example "Language". With a service present,
	    // an unlisted item yields an empty string instead, so the two paths give different results
	    // for the same value.
	    if (textService == null)
		    return menuItemType.ToString();

	    // Some keys differ from the member names. PrivacyAndSecurity uses the security key,
	    // ScheduleSettings the schedule key and TermsAndConditions the termsconditions key. All
	    // seven arms pass the caller's textType, which defaults to Action.
	    return menuItemType switch
	    {
		    SettingsOverViewMenuItemType.Account => textService.Format(Messages.settingsoverview_menuitem_account_action, textType),

		    SettingsOverViewMenuItemType.Go => textService.Format(Messages.settingsoverview_menuitem_go_action, textType),

		    SettingsOverViewMenuItemType.Notifications => textService.Format(Messages.settingsoverview_menuitem_notifications_action, textType),

		    SettingsOverViewMenuItemType.PrivacyAndSecurity => textService.Format(Messages.settingsoverview_menuitem_security_action, textType),
			    
		    SettingsOverViewMenuItemType.Language => textService.Format(Messages.settingsoverview_menuitem_language_action, textType),
			    
		    SettingsOverViewMenuItemType.ScheduleSettings => textService.Format(Messages.settingsoverview_menuitem_schedule_action, textType),
			    
		    SettingsOverViewMenuItemType.TermsAndConditions => textService.Format(Messages.settingsoverview_menuitem_termsconditions_action, textType),
		    
		    _ => string.Empty
	    };
	}
}
