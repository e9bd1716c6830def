/*
 * Drives the first step of a sick report, where the user picks one of two type labels, a first
 * sick day, a time, an optional expected recovery date and a phone number. Every input setter
 * re-runs VerifyDates or UpdateButtonState, so IsButtonDisabled is recomputed after each change
 * and gates ContinueCommand. Continue builds a SickData from the current fields and hands it to
 * the health service along with a success callback and a failure callback. A Success result stores
 * the chosen type for step two, shows a toast and publishes the next step. Other results become
 * toasts or field errors, and service failures go to the error handling service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Health.Common;
using MeltaVo.Core.Code.Health.Common.HealthService;
using MeltaVo.Core.Code.Health.Common.Utils;
using MeltaVo.Core.Services;
using IHealthService = MeltaVo.Core.Code.Health.Common.HealthService.IHealthService;

namespace MeltaVo.Core.Code.Health.HealthReportSick;

public class HealthReportSickStepOneViewModel : BaseTabViewModel
{
	private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
	private readonly IHealthService _healthService;
	private readonly ITemporaryDataService _temporaryDataService;

	public static string AnalyticsComponentName => ScreenAnalytics.HealthReportSickStepOne;
	/// <summary>
	/// The message follows the current selection: maternity leave gets its own success text, and
	/// every other case gets the sick text.
	/// </summary>
	private string _successToastText => TextService.Format(SelectedTypeForSelection == SicknessType.MaternityLeave ? Messages.Messages.healthreportsickstepone_success_maternity_message_label : Messages.Messages.healthreportsickstepone_success_sick_message_label, TextType.Label);
	private string _bsnErrorText => TextService.Format(Messages.Messages.healthreportsickstepone_error_missing_bsn_label, TextType.Label);
	private string _callInSickOverlap => TextService.Format(Messages.Messages.healthreportsickstepone_error_overlap_label, TextType.Label);
	private string _callInSickRecoveryDateBeforeStart => TextService.Format(Messages.Messages.healthreportsickstepone_error_recoverydate_label, TextType.Label);
	private string _callInSickFirstdaySicknessOlderThenOneWeek => TextService.Format(Messages.Messages.healthreportsickstepone_error_startdatepast_label, TextType.Label);
	private string _callInSickFirstdaySicknessMoreThenOneWorkingdayInFuture => TextService.Format(Messages.Messages.healthreportsickstepone_error_startdatefuture_label, TextType.Label);
	/// <summary>
	/// These two labels are also the entries Prepare adds to Types, and SelectedTypeForSelection
	/// maps them back to an enum by their order there.
	/// </summary>
	private string _illness => TextService.Format(Messages.Messages.healthreportsickstepone_type_illness_label, TextType.Label);
	private string _pregnancy => TextService.Format(Messages.Messages.healthreportsickstepone_type_pregnant_label, TextType.Label);
	public string SubtitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_steptitle_title, TextType.Title);
	public string TypeTitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_typetitle_title, TextType.Title);
	public string TypeHintText => TextService.Format(Messages.Messages.healthreportsickstepone_information_typehint_label, TextType.Label);

	public string FirstDateTitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_firstdatetitle_title, TextType.Title);
	public string FirstDateHintText => TextService.Format(Messages.Messages.healthreportsickstepone_information_firstdatehint_label, TextType.Label);
	public string TimeTitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_timetitle_title, TextType.Title);
	public string TimeHintText => TextService.Format(Messages.Messages.healthreportsickstepone_information_timehint_label, TextType.Label);
	public string TimeErrorText => TextService.Format(Messages.Messages.healthreportsickstepone_error_time_label, TextType.Label);
	public string ExpectedLastDateTitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_recoverydatetitle_title, TextType.Title);
	public string ExpectedLastDateHintText => TextService.Format(Messages.Messages.healthreportsickstepone_information_recoverydatehint_label, TextType.Label);
	public string PhonenumberTitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_phonetitle_title, TextType.Title);
	public string PhonenumberHintText => TextService.Format(Messages.Messages.healthreportsickstepone_information_phonehint_label, TextType.Label);
	public string ConditionsTitleText => TextService.Format(Messages.Messages.healthreportsickstepone_information_conditiontitle_title, TextType.Title);
	public string ConditionsText => TextService.Format(Messages.Messages.healthreportsickstepone_information_conditiontext_label, TextType.Label);
	public string ContinueButtonText => TextService.Format(Messages.Messages.healthreportsickstepone_information_continue_action, TextType.Action);
	public string DateTimeDialogConfirmButtonText => TextService.Format(Messages.Messages.healthreportsickstepone_information_dialog_confirm_action, TextType.Action);
	public string DateTimeDialogCloseButtonText => TextService.Format(Messages.Messages.healthreportsickstepone_information_dialog_cancel_action, TextType.Action);

	public Color SubtitleTextTintColor => ColorSets.TitleText;

	/// <summary>
	/// Prepare fills this with the illness label followed by the pregnancy label; index 0 means
	/// Sickness and index 1 means MaternityLeave.
	/// </summary>
	public MvxObservableCollection<string> Types { get; } = new MvxObservableCollection<string>();

	/// <summary>
	/// Typed as object so the view can bind any selected item, which is later matched against Types
	/// by its ToString text. A null selection on its own keeps Continue disabled, so the setter
	/// re-evaluates the button.
	/// </summary>
	public object SelectedType
	{
		get => _selectedType;
		set
		{
			_selectedType = value;
			RaisePropertyChanged(() => SelectedType);
			UpdateButtonState();
		}
	}

	private object _selectedType;

	public HealthReportSickStepOneViewModel(IHealthService healthService, IServiceErrorHandlingService serviceErrorHandlingService, ITemporaryDataService temporaryDataService)
	{
		_healthService = healthService;
		_serviceErrorHandlingService = serviceErrorHandlingService;
		_temporaryDataService = temporaryDataService;
	}

	public override string GetAnalyticsComponentName() => AnalyticsComponentName;

	/// <summary>
	/// Assigned only from server results in ShowErrorForReportSickResult. ClearErrors resets only
	/// the content states, not this text.
	/// </summary>
	public string FirstDateErrorText
	{
		get => _firstDateErrorText;
		set => SetProperty(ref _firstDateErrorText, value);
	}

	public string ExpectedLastDateErrorText
	{
		get => _expectedLastDateErrorText;
		set => SetProperty(ref _expectedLastDateErrorText, value);
	}

	/// <summary>
	/// Changing either date re-runs VerifyDates, which compares the two dates and then recomputes
	/// the button state.
	/// </summary>
	public DateTime? DatePickerSelectedStartDate
	{
		get => _datePickerSelectedStartDate;
		set
		{
			SetProperty(ref _datePickerSelectedStartDate, value);
			VerifyDates();
		}
	}

	public DatePickerContentState DatePickerContentStateStartDate
	{
		get => _datePickerContentStateStartDate;
		set => SetProperty(ref _datePickerContentStateStartDate, value);
	}

	public DateTime? DatePickerSelectedExpectedDate
	{
		get => _datePickerSelectedExpectedDate;
		set
		{
			SetProperty(ref _datePickerSelectedExpectedDate, value);
			VerifyDates();
		}
	}

	/// <summary>
	/// Only whether a time is present matters locally; HealthUtils.GetTimeText turns it into text
	/// when the report and analytics are built.
	/// </summary>
	public DateTime? TimePickerSelectedTime
	{
		get => _timePickerSelectedTime;
		set
		{
			SetProperty(ref _timePickerSelectedTime, value);
			UpdateButtonState();
		}
	}

	public string PhoneNumber
	{
		get => _phoneNumber;
		set
		{
			SetProperty(ref _phoneNumber, value);
			UpdateButtonState();
		}
	}

	/// <summary>
	/// Within this class only bundle reload assigns it. While it is false, UpdateButtonState keeps
	/// Continue disabled whatever the other fields hold.
	/// </summary>
	public bool AllFieldsAreCorrect
	{
		get => _allFieldsAreCorrect;
		set
		{
			SetProperty(ref _allFieldsAreCorrect, value);
			UpdateButtonState();
		}
	}

	/// <summary>
	/// Derived state written by UpdateButtonState and by bundle reload. The view reads it, and
	/// ExecuteContinueCommandAsync reads it as a guard.
	/// </summary>
	public bool IsButtonDisabled
	{
		get => _isButtonDisabled;
		set => SetProperty(ref _isButtonDisabled, value);
	}

	public DatePickerContentState DatePickerContentStateExpectedEndDate
	{
		get => _datePickerContentStateExpectedEndDate;
		set => SetProperty(ref _datePickerContentStateExpectedEndDate, value);
	}

	public TimePickerContentState TimePickerContentState
	{
		get => _timePickerContentState;
		set => SetProperty(ref _timePickerContentState, value);
	}

	/// <summary>
	/// Wraps the running ReportSick call so the view can bind to its progress; each accepted
	/// Continue replaces it with a new one.
	/// </summary>
	public MvxNotifyTask ContinueTaskNotCompleted
	{
		get => _continueTaskNotCompleted;
		set => SetProperty(ref _continueTaskNotCompleted, value);
	}

	public IMvxAsyncCommand ContinueCommand => new MvxAsyncCommand(ExecuteContinueCommandAsync);

	/// <summary>
	/// Every input, error text and content state is written out, including the Types list, so the
	/// form can be rebuilt as it was.
	/// </summary>
	protected override void SaveStateToBundle(IMvxBundle bundle)
	{
		base.SaveStateToBundle(bundle);
		SaveStateToBundle(bundle, nameof(Types), Types);
		SaveStateToBundle(bundle, nameof(SelectedType), SelectedType);
		SaveStateToBundle(bundle, nameof(FirstDateErrorText), FirstDateErrorText);
		SaveStateToBundle(bundle, nameof(ExpectedLastDateErrorText), ExpectedLastDateErrorText);
		SaveStateToBundle(bundle, nameof(DatePickerSelectedStartDate), DatePickerSelectedStartDate);
		SaveStateToBundle(bundle, nameof(DatePickerSelectedExpectedDate), DatePickerSelectedExpectedDate);
		SaveStateToBundle(bundle, nameof(TimePickerSelectedTime), TimePickerSelectedTime);
		SaveStateToBundle(bundle, nameof(PhoneNumber), PhoneNumber);
		SaveStateToBundle(bundle, nameof(AllFieldsAreCorrect), AllFieldsAreCorrect);
		SaveStateToBundle(bundle, nameof(IsButtonDisabled), IsButtonDisabled);
		SaveStateToBundle(bundle, nameof(DatePickerContentStateStartDate), DatePickerContentStateStartDate);
		SaveStateToBundle(bundle, nameof(DatePickerContentStateExpectedEndDate), DatePickerContentStateExpectedEndDate);
		SaveStateToBundle(bundle, nameof(TimePickerContentState), TimePickerContentState);
	}

	protected override void ReloadFromBundle(IMvxBundle state)
	{
		base.ReloadFromBundle(state);
		// Types is refilled in place through the collection overload because the property is
		// get-only.
		ReloadFromBundle<string>(state, nameof(Types), Types);
		// Each value goes back through its property setter, so validation and button checks run as
		// fields return. Intermediate results may briefly disable the button.
		SelectedType = ReloadFromBundle(state, nameof(SelectedType), SelectedType);
		FirstDateErrorText = ReloadFromBundle(state, nameof(FirstDateErrorText), FirstDateErrorText);
		ExpectedLastDateErrorText = ReloadFromBundle(state, nameof(ExpectedLastDateErrorText), ExpectedLastDateErrorText);
		DatePickerSelectedStartDate = ReloadFromBundle(state, nameof(DatePickerSelectedStartDate), DatePickerSelectedStartDate);
		DatePickerSelectedExpectedDate = ReloadFromBundle(state, nameof(DatePickerSelectedExpectedDate), DatePickerSelectedExpectedDate);
		TimePickerSelectedTime = ReloadFromBundle(state, nameof(TimePickerSelectedTime), TimePickerSelectedTime);
		PhoneNumber = ReloadFromBundle(state, nameof(PhoneNumber), PhoneNumber);
		AllFieldsAreCorrect = ReloadFromBundle(state, nameof(AllFieldsAreCorrect), AllFieldsAreCorrect);
		IsButtonDisabled = ReloadFromBundle(state, nameof(IsButtonDisabled), IsButtonDisabled);
		DatePickerContentStateStartDate = ReloadFromBundle(state, nameof(DatePickerContentStateStartDate), DatePickerContentStateStartDate);
		DatePickerContentStateExpectedEndDate = ReloadFromBundle(state, nameof(DatePickerContentStateExpectedEndDate), DatePickerContentStateExpectedEndDate);
		TimePickerContentState = ReloadFromBundle(state, nameof(TimePickerContentState), TimePickerContentState);
		// Runs after every field is back. It resets both date content states from the restored
		// dates, which drops a restored server-side start-date error, and recomputes
		// IsButtonDisabled from the final values.
		VerifyDates();
	}

	/// <summary>
	/// Adds the two type labels in fixed order, then evaluates the button once; with no type
	/// selected yet, Continue starts disabled.
	/// </summary>
	public override void Prepare()
	{
		base.Prepare();
		Types.Add(_illness);
		Types.Add(_pregnancy);
		UpdateButtonState();
	}

	/// <summary>
	/// Returns without doing anything while IsButtonDisabled is true. Otherwise it starts
	/// ReportSick inside an MvxNotifyTask and returns at once, without awaiting the request.
	/// </summary>
	private Task ExecuteContinueCommandAsync()
	{
		if (IsButtonDisabled)
		{
			return Task.CompletedTask;
		}

		ContinueTaskNotCompleted = MvxNotifyTask.Create(ReportSick);
		return Task.CompletedTask;
	}

	private async Task ReportSick()
	{
		// Reading DatePickerSelectedStartDate.Value relies on the button guard, since Continue is
		// enabled only when a start date is set. The expected recovery date stays nullable.
		SickData sickData = new SickData
		{
			FirstSicknessDay = DatePickerSelectedStartDate.Value,
			FirstSicknessTime = HealthUtils.GetTimeText(TimePickerSelectedTime),
			ExpectedRecoveryDate = DatePickerSelectedExpectedDate,
			PhoneNumber = PhoneNumber,
			SicknessType = SelectedTypeForSelection,
		};
		// The service reports a business outcome through OnReportSickSuccess and a failed call
		// through OnReportSickFailure.
		await _healthService.ReportSick(sickData, OnReportSickSuccess, OnReportSickFailure);
	}

	/// <summary>
	/// The ReportSickResult value decides whether the flow advances or stays on this step with an
	/// error.
	/// </summary>
	private async Task OnReportSickSuccess(ReportSickResult reportSickResult)
	{
		// Content states are reset first so errors from an earlier attempt do not linger;
		// ShowErrorForReportSickResult sets any new error again.
		ClearErrors();
		SicknessType sicknessType = SelectedTypeForSelection;
		if (reportSickResult == ReportSickResult.Success)
		{
			// Dates are sent as yyyy-MM-dd text. An absent recovery date is sent as an empty
			// string.
			SendAnalytics(AnalyticsEvents.event_submit_health_report_success,
				new Dictionary<string, object>
				{
					{ AnalyticsEvents.parameter_health_report_type, sicknessType.ToString() },
					{ AnalyticsEvents.parameter_health_report_time, HealthUtils.GetTimeText(TimePickerSelectedTime) },
					{ AnalyticsEvents.parameter_health_report_date, DatePickerSelectedStartDate.Value.Convert("yyyy-MM-dd") },
					{ AnalyticsEvents.parameter_health_report_exp_recovery, DatePickerSelectedExpectedDate.HasValue ? DatePickerSelectedExpectedDate.Value.Convert("yyyy-MM-dd") : string.Empty},
				});

			// Stored under step two's public key before advancing, so step two can read the type
			// when its tab first appears.
			await _temporaryDataService.StoreSelection(HealthReportSickStepTwoViewModel.ChosenSicknessTypeParameterKey, SelectedTypeForSelection);
			await AppToastService.ShowToast(_successToastText, AnalyticsComponentName);
			// The tab bar switches to step two when it receives a next-step message sent by step
			// one.
			await PublishNextStep();
		}
		else
		{
			// After any non-success result the button is recomputed. A start or end date marked
			// ContentError keeps Continue disabled until a date change lets VerifyDates reset it,
			// while toast-only results leave Continue enabled.
			ShowErrorForReportSickResult(reportSickResult);
			UpdateButtonState();
		}
	}

	private void ShowErrorForReportSickResult(ReportSickResult reportSickResult)
	{
		// Toast-only results leave the fields untouched, while date results mark the matching
		// picker with ContentError and its message. A result not listed here shows nothing.
		switch (reportSickResult)
		{
			case ReportSickResult.Error:
				AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
				break;
			case ReportSickResult.MissingSocialNumber:
				AppToastService.ShowToast(_bsnErrorText, AnalyticsComponentName, ToastState.ErrorInformation);
				break;
			case ReportSickResult.OverlapWithOtherSickness:
				AppToastService.ShowToast(_callInSickOverlap, AnalyticsComponentName, ToastState.ErrorInformation);
				break;
			case ReportSickResult.FirstdaySicknessMoreThenOneWorkingdayInFuture:
				FirstDateErrorText = _callInSickFirstdaySicknessMoreThenOneWorkingdayInFuture;
				DatePickerContentStateStartDate = DatePickerContentState.ContentError;
				break;
			case ReportSickResult.FirstdaySicknessOlderThenOneWeek:
				FirstDateErrorText = _callInSickFirstdaySicknessOlderThenOneWeek;
				DatePickerContentStateStartDate = DatePickerContentState.ContentError;
				break;
			case ReportSickResult.ExpectedRecoveryDateBeforeStartSickness:
				ExpectedLastDateErrorText = _callInSickRecoveryDateBeforeStart;
				DatePickerContentStateExpectedEndDate = DatePickerContentState.ContentError;
				break;
		}
	}

	/// <summary>
	/// Handles a failure of the service call itself, as opposed to the non-success results above;
	/// the method name is passed along for context.
	/// </summary>
	private async Task OnReportSickFailure(ServiceStatus serviceStatus)
	{
		await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(ReportSick));
	}

	/// <summary>
	/// The local rule is that the expected recovery date must not be earlier than the first sick
	/// day. For example, a start on the 10th with recovery on the 8th leaves the start picker
	/// AllRight and marks the end picker ContentError with the recovery-date message. Recovery on
	/// the 10th itself passes, because only a strictly earlier date fails. With one date or neither
	/// date set, both pickers are reset to AllRight.
	/// </summary>
	private void VerifyDates()
	{
		if (DatePickerSelectedStartDate != null && DatePickerSelectedExpectedDate != null)
		{
			if (DatePickerSelectedStartDate > DatePickerSelectedExpectedDate)
			{
				// The start picker is reset in every branch, so a server-side first-day error
				// disappears as soon as either date changes.
				DatePickerContentStateStartDate = DatePickerContentState.AllRight;
				ExpectedLastDateErrorText = _callInSickRecoveryDateBeforeStart;
				DatePickerContentStateExpectedEndDate = DatePickerContentState.ContentError;
			}
			else
			{
				DatePickerContentStateStartDate = DatePickerContentState.AllRight;
				DatePickerContentStateExpectedEndDate = DatePickerContentState.AllRight;
			}
		}
		else
		{
			DatePickerContentStateStartDate = DatePickerContentState.AllRight;
			DatePickerContentStateExpectedEndDate = DatePickerContentState.AllRight;
		}

		UpdateButtonState();
	}

	/// <summary>
	/// Checks the fields in order and disables Continue at the first missing or invalid one: type,
	/// start date, time, the expected date only when one is set, phone number, and finally
	/// AllFieldsAreCorrect. Only when every check passes are the error states cleared and the
	/// button enabled.
	/// </summary>
	private void UpdateButtonState()
	{
		if (SelectedType == null)
		{
			IsButtonDisabled = true;
		}
		else if (DatePickerContentStateStartDate == DatePickerContentState.ContentError || DatePickerSelectedStartDate == null)
		{
			IsButtonDisabled = true;
		}
		else if (TimePickerContentState == TimePickerContentState.ContentError || TimePickerSelectedTime == null)
		{
			IsButtonDisabled = true;
		}
		else if (DatePickerSelectedExpectedDate != null && DatePickerContentStateExpectedEndDate == DatePickerContentState.ContentError)
		{
			IsButtonDisabled = true;
		}
		else if (string.IsNullOrEmpty(PhoneNumber))
		{
			IsButtonDisabled = true;
		}
		else if (!AllFieldsAreCorrect)
		{
			IsButtonDisabled = true;
		}
		else
		{
			ClearErrors();
			IsButtonDisabled = false;
		}
	}

	private void ClearErrors()
	{
		DatePickerContentStateStartDate = DatePickerContentState.AllRight;
		DatePickerContentStateExpectedEndDate = DatePickerContentState.AllRight;
		TimePickerContentState = TimePickerContentState.AllRight;
	}

	/// <summary>
	/// Maps the selection to an enum by its position in Types, so index 0 gives Sickness and index
	/// 1 gives MaternityLeave. A null selection, or text not found in Types, falls back to
	/// Sickness, and so do the report and the success toast.
	/// </summary>
	private SicknessType SelectedTypeForSelection
	{
		get
		{
			if (SelectedType == null)
			{
				return SicknessType.Sickness;
			}

			string selectedTypeString = SelectedType.ToString();
			if (Types.Contains(selectedTypeString))
			{
				int index = Types.IndexOf(selectedTypeString);
				switch (index)
				{
					case 0:
						return SicknessType.Sickness;
					case 1:
						return SicknessType.MaternityLeave;
				}
			}

			return SicknessType.Sickness;
		}
	}

	/// <summary>
	/// Backing fields for the properties above; writes go through SetProperty so the view is
	/// notified of changes.
	/// </summary>
	private string _firstDateErrorText;
	private string _expectedLastDateErrorText;
	private DateTime? _datePickerSelectedStartDate;
	private DatePickerContentState _datePickerContentStateStartDate;
	private DateTime? _datePickerSelectedExpectedDate;
	private DateTime? _timePickerSelectedTime;
	private string _phoneNumber;
	private bool _allFieldsAreCorrect;
	private bool _isButtonDisabled;
	private DatePickerContentState _datePickerContentStateExpectedEndDate;
	private TimePickerContentState _timePickerContentState;
	private MvxNotifyTask _continueTaskNotCompleted;
}
