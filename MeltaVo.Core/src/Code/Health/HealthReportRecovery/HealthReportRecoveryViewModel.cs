/*
 * Drives the screen where a user reports recovery from a sickness or maternity leave by picking a
 * date and a time. Navigation supplies the leave type and whether the user came from home. The
 * leave type selects every type-specific text, and the origin selects where the success toast is
 * shown. Setting the date or time resets that picker's state and recomputes whether the submit
 * button is enabled. Submitting sends the date and time text to the health service. Its success
 * callback maps the returned result to a toast and close, a closing dialog, or a date error, while
 * failures go to the shared error handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Health.Common;
using MeltaVo.Core.Code.Health.Common.HealthService;
using MeltaVo.Core.Code.Health.Common.MvxMessages;
using MeltaVo.Core.Code.Health.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Health.HealthOverview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using IHealthService = MeltaVo.Core.Code.Health.Common.HealthService.IHealthService;

namespace MeltaVo.Core.Code.Health.HealthReportRecovery
{
    /// <summary>
    /// Implements the typed view model contract, so the navigation parameter arrives through
    /// Prepare before the screen is used.
    /// </summary>
    public class HealthReportRecoveryViewModel : BaseViewModel, IMvxViewModel<HealthReportRecoveryViewModelNavigationParameter>
    {
        public static string AnalyticsComponentName => ScreenAnalytics.HealthReportRecovery;
        
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IHealthService _healthService;
        private readonly IDialogService _dialogService;
        private readonly IMvxMessenger _mvxMessenger;
        /// <summary>
        /// Set from the navigation parameter or restored from the bundle. Every maternity/sick text
        /// choice below reads it, and any value other than MaternityLeave gets the sickness
        /// wording.
        /// </summary>
        private SicknessType _sicknessType;
        /// <summary>
        /// Picks which screen name the success toast is attributed to: the home screen when true,
        /// the health overview otherwise.
        /// </summary>
        private bool _cameFromHome;

        public string ScreenTitleText => TextService.Format(Messages.Messages.healthreportrecovery_screentitle_title, TextType.Title);
        
        /// <summary>
        /// Each text property is recomputed through TextService on every read. MaternityLeave
        /// returns the maternity wording, and any other sickness type returns the sick wording.
        /// </summary>
        public string SubtitleText => _sicknessType == SicknessType.MaternityLeave ? 
            TextService.Format(Messages.Messages.healthreportrecovery_steptitle_maternity_message_title, TextType.Title) : 
            TextService.Format(Messages.Messages.healthreportrecovery_steptitle_sick_message_title, TextType.Title);

        private string _successToastText => _sicknessType == SicknessType.MaternityLeave ?
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_success_maternity_message_label, TextType.Label) :
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_success_sick_message_label, TextType.Label);

        private string _dialogAlreadyClosedTitleSickness =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_alreadyclosed_title_sick_message_label, TextType.Label);

        private string _dialogAlreadyClosedBodySickness =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_alreadyclosed_body_sick_message_label, TextType.Label);
        
        private string _dialogAlreadyClosedTitleMaternity =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_alreadyclosed_title_maternity_message_label, TextType.Label);

        private string _dialogAlreadyClosedBodyMaternity =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_alreadyclosed_body_maternity_message_label, TextType.Label);

        private string _dialogAlreadyClosedButtonText =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_alreadyclosed_button_message_label, TextType.Label);
        
        /// <summary>
        /// Texts for the date errors returned by the service. The before-start text has maternity
        /// and sickness variants, while the future-date text is shared by both types.
        /// </summary>
        private string _errorTextRecoveryDateBeforeStartMaternityLeave =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_error_recoverydatebeforestart_maternity_message_label, TextType.Label);
        
        private string _errorTextRecoveryDateBeforeStartSickness =>
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_error_recoverydatebeforestart_sick_message_label, TextType.Label);
        
        private string _errorTextRecoveryDateMoreThenOneWorkingdayInFuture => 
            TextService.Format(Messages.Messages.healthreportrecovery_servicestatus_error_recoverydateinfuture_message_label, TextType.Label);

        public string RecoveryDateTitle => _sicknessType == SicknessType.MaternityLeave ? 
            TextService.Format(Messages.Messages.healthreportrecovery_datetitle_maternity_message_title, TextType.Title) : 
            TextService.Format(Messages.Messages.healthreportrecovery_datetitle_sick_message_title, TextType.Title);
        
        public string RecoveryDateHint => 
            TextService.Format(Messages.Messages.healthreportrecovery_datehint_message_label, TextType.Label);

        public string RecoveryTimeTitle =>
            TextService.Format(Messages.Messages.healthreportrecovery_timetitle_message_title, TextType.Title);
        
        public string RecoveryTimeHint =>
            TextService.Format(Messages.Messages.healthreportrecovery_timehint_message_label, TextType.Label);
        
        public string ButtonText =>
            TextService.Format(Messages.Messages.healthreportrecovery_submitbutton_message_action, TextType.Action);
        
        public string DateTimeDialogConfirmButtonText =>
            TextService.Format(Messages.Messages.healthreportrecovery_information_dialog_confirm_action, TextType.Action);

        public string DateTimeDialogCloseButtonText =>
            TextService.Format(Messages.Messages.healthreportrecovery_information_dialog_cancel_action, TextType.Action);
        
        
        
        /// <summary>
        /// Filled only from the service's date-related result codes in OnReportBetterSuccess.
        /// </summary>
        private string _datePickerTextError;
        public string DatePickerTextError
        {
            get { return _datePickerTextError; }
            set { SetProperty(ref _datePickerTextError, value); }
        }

        private string _timePickerTextError;
        public string TimePickerTextError
        {
            get { return _timePickerTextError; }
            set { SetProperty(ref _timePickerTextError, value); }
        }
        
        /// <summary>
        /// Every assignment resets the date state to Unfocused and recomputes the button, even when
        /// the value is unchanged or comes from the bundle. This is how a date error from the
        /// service clears once the user picks again.
        /// </summary>
        private DateTime? _datePickerSelectedDate;
        public DateTime? DatePickerSelectedDate
        {
            get { return _datePickerSelectedDate; }
            set
            {
                SetProperty(ref _datePickerSelectedDate, value);
                VerifySelectedDate();
            }
        }

        private DatePickerContentState _datePickerContentState;
        public DatePickerContentState DatePickerContentState
        {
            get { return _datePickerContentState; }
            set { SetProperty(ref _datePickerContentState, value); }
        }
        
        /// <summary>
        /// Same pattern as the date: each assignment resets the time state to Unfocused and
        /// recomputes the button.
        /// </summary>
        private DateTime? _timePickerSelectedTime;
        public DateTime? TimePickerSelectedTime
        {
            get { return _timePickerSelectedTime; }
            set
            {
                SetProperty(ref _timePickerSelectedTime, value);
                VerifySelectedTime();
            }
        }
        
        private TimePickerContentState _timePickerContentState;
        public TimePickerContentState TimePickerContentState
        {
            get { return _timePickerContentState; }
            set { SetProperty(ref _timePickerContentState, value); }
        }

        /// <summary>
        /// Replaced on each submit with the task wrapping ReportBetter. The MvxNotifyTask exposes
        /// that task's running and completed state to bindings.
        /// </summary>
        private MvxNotifyTask _sendRecoveryTaskNotCompleted;
        public MvxNotifyTask SendRecoveryTaskNotCompleted 
        { 
            get => _sendRecoveryTaskNotCompleted; 
            private set => SetProperty(ref _sendRecoveryTaskNotCompleted, value);
        }
        
        /// <summary>
        /// True while a picker is in Error or a value is missing; recomputed by UpdateButtonState.
        /// </summary>
        private bool _isButtonDisabled;
        public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set => SetProperty(ref _isButtonDisabled, value);
        }

        public Color SubtitleTextTintColor => ColorSets.TitleText;

        /// <summary>
        /// A new command instance is built on each read of this property, and it runs
        /// ExecuteSendCommandAsync.
        /// </summary>
        public IMvxAsyncCommand SendCommand => new MvxAsyncCommand(ExecuteSendCommandAsync);
        
        
        public HealthReportRecoveryViewModel(IHealthService healthService, IServiceErrorHandlingService serviceErrorHandlingService, IDialogService dialogService, IMvxMessenger mvxMessenger)
        {
            _healthService = healthService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _dialogService = dialogService;
            _mvxMessenger = mvxMessenger;
        }
        
        
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        /// <summary>
        /// Persists the navigation inputs and the picker values, states and error texts, so
        /// ReloadFromBundle can rebuild the screen after the platform recreates it.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(_sicknessType), _sicknessType);
            SaveStateToBundle(bundle, nameof(_cameFromHome), _cameFromHome);
            SaveStateToBundle(bundle, nameof(DatePickerTextError), DatePickerTextError);
            SaveStateToBundle(bundle, nameof(TimePickerTextError), TimePickerTextError);
            SaveStateToBundle(bundle, nameof(DatePickerContentState), DatePickerContentState);
            SaveStateToBundle(bundle, nameof(TimePickerContentState), TimePickerContentState);
            SaveStateToBundle(bundle, nameof(DatePickerSelectedDate), DatePickerSelectedDate);
            SaveStateToBundle(bundle, nameof(TimePickerSelectedTime), TimePickerSelectedTime);
        }
        
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _sicknessType = this.ReloadFromBundle(state, nameof(_sicknessType), _sicknessType);
            _cameFromHome = this.ReloadFromBundle(state, nameof(_cameFromHome), _cameFromHome);
            DatePickerTextError = this.ReloadFromBundle(state, nameof(DatePickerTextError), DatePickerTextError);
            TimePickerTextError = this.ReloadFromBundle(state, nameof(TimePickerTextError), TimePickerTextError);
            DatePickerContentState = this.ReloadFromBundle(state, nameof(DatePickerContentState), DatePickerContentState);
            TimePickerContentState = this.ReloadFromBundle(state, nameof(TimePickerContentState), TimePickerContentState);
            // The date and time are restored after the content states, and their setters reset
            // both states to Unfocused. Because of that, a reloaded Error state does not survive
            // this step.
            DatePickerSelectedDate = this.ReloadFromBundle(state, nameof(DatePickerSelectedDate), DatePickerSelectedDate);
            TimePickerSelectedTime = this.ReloadFromBundle(state, nameof(TimePickerSelectedTime), TimePickerSelectedTime);
            // Final recomputation from the restored values: for example, a restored date with no
            // time leaves the button disabled.
            UpdateButtonState();
        }
        
        /// <summary>
        /// Stores the navigation inputs. No date or time is chosen yet, so UpdateButtonState leaves
        /// the submit button disabled.
        /// </summary>
        public void Prepare(HealthReportRecoveryViewModelNavigationParameter parameter)
        {
            _sicknessType = parameter.SicknessType;
            _cameFromHome = parameter.CameFromHome;
            UpdateButtonState();
        }

        /// <summary>
        /// Records the cancel analytics event before the base back navigation runs.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            SendAnalytics(AnalyticsEvents.event_cancel_health_report, null);
            return base.ExecuteBackCommand();
        }

        private async Task ExecuteSendCommandAsync()
        {
            // Submitting without both values shows the general error toast and sends no request.
            if(!DatePickerSelectedDate.HasValue || !TimePickerSelectedTime.HasValue)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteSendCommandAsync));
                return;
            }
            
            // MvxNotifyTask.Create starts the request without this method awaiting it, so the
            // command completes before the service answers.
            SendRecoveryTaskNotCompleted = MvxNotifyTask.Create(ReportBetter);
        }

        /// <summary>
        /// Builds BetterData from the picked values: the date is kept as a DateTime and the time is
        /// turned into text by HealthUtils.
        /// </summary>
        private async Task ReportBetter()
        {
            BetterData betterData = new BetterData()
            {
                BetterDay = DatePickerSelectedDate.Value, 
                BetterTime = HealthUtils.GetTimeText(TimePickerSelectedTime)
            };
            // The service reports back through the two callbacks: a ReportBetterResult when it
            // answers, or a ServiceStatus on failure.
            await _healthService.ReportBetter(betterData, OnReportBetterSuccess, OnReportBetterFailure);
        }
        
        /// <summary>
        /// Handles every answered request, including rejections; only the Success case closes the
        /// screen directly.
        /// </summary>
        private async Task OnReportBetterSuccess(ReportBetterResult reportBetterResult)
        {
            // Resets both picker states before the result is examined, so an earlier Error state
            // does not carry into the new outcome.
            ClearErrors();
            
            // This analytics event is sent for every result code. It carries the date formatted as
            // yyyy-MM-dd and the same time text that was sent to the service.
            SendAnalytics(AnalyticsEvents.event_submit_health_recovery_success, new Dictionary<string, object>()
            {
                { AnalyticsEvents.parameter_health_report_date, DatePickerSelectedDate.Value.Convert("yyyy-MM-dd") },
                { AnalyticsEvents.parameter_health_report_time, HealthUtils.GetTimeText(TimePickerSelectedTime) },
            });
            
            switch (reportBetterResult)
            {
                case ReportBetterResult.Success:
                    // Tells subscribers that the sickness status changed before the toast is shown
                    // and the screen closes.
                    _mvxMessenger.Publish(new HealthCallingSickStatusUpdateMessage(this));
                    // The toast is attributed to the screen the user returns to.
                    if (_cameFromHome)
                    {
                        await AppToastService.ShowToast(_successToastText, HomeSubViewModel.AnalyticsComponentName,
                            ToastState.Success, ToastDuration.Short, nameof(OnReportBetterSuccess));
                    }
                    else
                    {
                        await AppToastService.ShowToast(_successToastText, HealthOverviewSubViewModel.AnalyticsComponentName,
                            ToastState.Success, ToastDuration.Short, nameof(OnReportBetterSuccess));
                    }
                    await NavigationService.Close(this);
                    break;
                // The leave is already closed: a single-button dialog explains this, and its
                // button closes the screen.
                case ReportBetterResult.AlreadyClosed:
                    string title = _sicknessType == SicknessType.MaternityLeave
                        ? _dialogAlreadyClosedTitleMaternity
                        : _dialogAlreadyClosedTitleSickness;
                    string body = _sicknessType == SicknessType.MaternityLeave
                        ? _dialogAlreadyClosedBodyMaternity
                        : _dialogAlreadyClosedBodySickness;
                    string positiveButtonText = _dialogAlreadyClosedButtonText;
                    await _dialogService.ShowSingleButtonDialog(new DialogSettings()
                    {
                        TitleText = title,
                        BodyText = body,
                        PositiveButtonText = positiveButtonText
                    }, OnDialogAlreadyClosedPositiveButtonClicked);
                    break;
                // The service rejected the date as earlier than the leave start. The error text
                // follows the leave type, and the date picker enters Error.
                case ReportBetterResult.RecoveryDateBeforeStartSickness:
                    if (_sicknessType == SicknessType.MaternityLeave)
                    {
                        DatePickerTextError = _errorTextRecoveryDateBeforeStartMaternityLeave;
                    }
                    else
                    {
                        DatePickerTextError = _errorTextRecoveryDateBeforeStartSickness;
                    }
                    DatePickerContentState = DatePickerContentState.Error;
                    // With the date state in Error, this disables the submit button until a new
                    // date is picked.
                    UpdateButtonState();
                    break;
                // A date too far in the future is handled the same way, with one text for both
                // leave types.
                case ReportBetterResult.RecoveryDateMoreThenOneWorkingdayInFuture:
                    DatePickerTextError = _errorTextRecoveryDateMoreThenOneWorkingdayInFuture;
                    DatePickerContentState = DatePickerContentState.Error;
                    UpdateButtonState();
                    break;
                // Any other result code gets the general error toast, and the screen stays open.
                default:
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnReportBetterSuccess));
                    break;
            }
        }
        
        /// <summary>
        /// Failed requests go to the shared error handler, tagged with ReportBetter as their
        /// origin.
        /// </summary>
        private async Task OnReportBetterFailure(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(ReportBetter));
        }
        
        /// <summary>
        /// The dialog's checkbox value is not used; the button only closes this screen.
        /// </summary>
        private async Task OnDialogAlreadyClosedPositiveButtonClicked(bool isChecked)
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Called from the date setter: a newly chosen value takes the picker out of any Error
        /// state before the button is recomputed.
        /// </summary>
        private void VerifySelectedDate()
        {
            DatePickerContentState = DatePickerContentState.Unfocused;
            UpdateButtonState();
        }
        
        private void VerifySelectedTime()
        {
            TimePickerContentState = TimePickerContentState.Unfocused;
            UpdateButtonState();
        }
        
        /// <summary>
        /// Enables the button only when both values exist and neither picker is in Error. For
        /// example, a date in Error with a valid time still returns early with the button disabled.
        /// </summary>
        private void UpdateButtonState()
        {
            if (DatePickerContentState == DatePickerContentState.Error || !DatePickerSelectedDate.HasValue)
            {
                IsButtonDisabled = true;
                return;
            }
            if (TimePickerContentState == TimePickerContentState.Error || !TimePickerSelectedTime.HasValue)
            {
                IsButtonDisabled = true;
                return;
            }
            // Reached only when both values are present and neither state is Error; both states
            // are set to Unfocused before the button is enabled.
            ClearErrors();
            IsButtonDisabled = false;
        }

        /// <summary>
        /// Sets both picker states to Unfocused; the error texts themselves are left unchanged.
        /// </summary>
        private void ClearErrors()
        {
            DatePickerContentState = DatePickerContentState.Unfocused;
            TimePickerContentState = TimePickerContentState.Unfocused;
        }
    }
}
