/*
 * Drives a screen where the user asks to be available or unavailable over a period. Navigation
 * prepares it in two steps: the parameterless Prepare loads prompt texts, the reason list and the
 * culture, then Prepare(parameters) picks a rounded default start and resets the period to an
 * unchosen state. Setting StartDateTime, EndDateTime or IsForDays keeps six display strings in
 * step with the chosen values or with prompts. SaveCommand builds an AvailabilityData, validates
 * it locally, adjusts whole-day periods, sends it through AvailabilityService and turns the server
 * feedback into a message box that may publish a refresh message and close the screen.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses.Availability;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Availability.Validation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Availability
{
    /// <summary>
    /// Receives AvailabilityRequestParameters through IMvxViewModel, so a caller can open the
    /// screen on a chosen day.
    /// </summary>
    public class AvailabilityRequestViewModel : BaseViewModel, IMvxViewModel<AvailabilityRequestParameters>
    {

        /// <summary>
        /// True when the period is chosen as whole days; it switches the display formats, the
        /// validation rules and the whole-day adjustment applied before sending.
        /// </summary>
        private bool mIsForDays = false;
        private DateTime mStartDateTime;
        private DateTime mEndDateTime;
        /// <summary>
        /// Two separate flags rather than one value. The Available and Unavailable commands set
        /// them as a pair, and validation rejects the request while both are false.
        /// </summary>
        private bool mIsAvailableRequest = false;
        private bool mIsUnavailableRequest = false;
        private string mNote = string.Empty;
        /// <summary>
        /// Starts empty in the constructor and is replaced in Prepare by the service's
        /// unavailability reasons.
        /// </summary>
        private List<AvailabilityReason> mAvailabilityReasons;
        private AvailabilityReason mSelectedReason;
        private IMvxAsyncCommand mAvailableClickedCommand;
        private IMvxAsyncCommand mUnavailableClickedCommand;
        private IMvxAsyncCommand mSaveCommand;
        private IMvxAsyncCommand<bool> mAllDaySwitchClickedCommand;

        /// <summary>
        /// Message keys rather than final text; each is passed through Text.Format where it is
        /// used.
        /// </summary>
        private static readonly string TextStartDateBeforeNow = Messages.Messages.availability_request_validation_startdatebeforenow;
        private static readonly string TextEndDateBeforeStartDate = Messages.Messages.availability_request_validation_enddatebeforestartdate;
        private static readonly string TextInvalidPeriod = Messages.Messages.availability_request_validation_invalidperiod_title;
        private static readonly string TextRequestAccepted = Messages.Messages.availability_request_response_accepted_title;
        private static readonly string TextKeyRequestUnsuccessfull = Messages.Messages.availability_request_response_unsuccessfull_title;
        private static readonly string TextOverlapWithShift = Messages.Messages.availability_request_response_overlapwithshift;


        /// <summary>
        /// Patterns passed to Convert together with mCulture, so weekday and month names follow the
        /// app language. DateFormat feeds the date texts and the combined text in whole-day mode;
        /// DateTimeFormat feeds the combined text otherwise.
        /// </summary>
        private const string DateFormat = "ddd dd MMM yyyy";
        private const string TimeFormat = "HH:mm";
        private const string DateTimeFormat = "ddd dd MMM yyyy HH:mm";


        /// <summary>
        /// Built in Prepare from the current language code. The text updates read it, so it must be
        /// set before StartDateTime or EndDateTime is assigned.
        /// </summary>
        private CultureInfo mCulture;
        /// <summary>
        /// Set to true whenever StartDateTime or EndDateTime is assigned, and cleared at the end of
        /// Prepare(parameters). While false, the combined texts show prompts and validation refuses
        /// the request, so the user has to pick both values after the screen opens.
        /// </summary>
        private bool mStartTimeInitialized = false;
        private bool mEndTimeInitialized = false;
        /// <summary>
        /// Displayed texts for the start and end values, exposed through the Current...Text
        /// properties.
        /// </summary>
        private string mStartDateText = string.Empty;
        private string mStartTimeText = string.Empty;
        private string mStartDateTimeText = string.Empty;
        private string mEndDateText = string.Empty;
        private string mEndTimeText = string.Empty;
        private string mEndDateTimeText = string.Empty;

        /// <summary>
        /// Prompt texts filled by LoadTranslation and shown in place of a value until one is
        /// chosen.
        /// </summary>
        private string mChooseEndTimeText = string.Empty;
        private string mChooseEndDateText = string.Empty;
        private string mChooseEndDateTimeText = string.Empty;

        private string mChooseStartTimeText = string.Empty;
        private string mChooseStartDateText = string.Empty;
        private string mChooseStartDateTimeText = string.Empty;
        public override string ScreenTitle => Text.Format(Messages.Messages.availability_request_title, Code.Common.Services.Text.TextType.Default);
        
        public static string AnalyticsComponentName => ScreenAnalytics.AvailabilityRequest;
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        /// <summary>
        /// Filled by MvvmCross property injection. Prepare and the send path both use it, so
        /// injection must be complete before Prepare runs.
        /// </summary>
        [MvxInject]
        public IAvailabilityService AvailabilityService { get; set; }

        public AvailabilityRequestViewModel()
        {
            mAvailabilityReasons = new List<AvailabilityReason>();
        }

        /// <summary>
        /// Shown during a save. Every path through the save flow hides it again before a message is
        /// shown.
        /// </summary>
        private bool _isLoaderVisible;
        public bool IsLoaderVisible
        {
            get => _isLoaderVisible;
            set => SetProperty(ref _isLoaderVisible, value);
        }

        /// <summary>
        /// MvvmCross calls this parameterless Prepare before Prepare(parameters). That second call
        /// depends on the prompts and the culture set here.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            LoadTranslation();
            AvailabilityReasons = AvailabilityService.GetUnavailabilityReasons();
            mCulture = new CultureInfo(LanguageService.CurrentLanguageCode());
        }

        public void Prepare(AvailabilityRequestParameters parameters)
        {
            // A null parameter, or one without HasSpecificDateTime, falls back to now. Otherwise
            // the chosen day is taken at midnight.
            var selected = parameters is { HasSpecificDateTime: true } ? new DateTime(parameters.Year, parameters.Month, parameters.Day, 0, 0, 0) : DateTime.Now;
            // A future day keeps its midnight, which needs no rounding. Today or a past day uses
            // the current time instead, so the default never starts on an earlier day.
            var start = selected > DateTime.Now ? new DateTime(selected.Year, selected.Month, selected.Day, 0, 0, 0) : DateTime.Now;
            // Rounds the current time up to the next half or full hour. For example, 14:10 becomes
            // 14:30, 14:45 becomes 15:00, and 23:50 rolls over to 00:00 on the next day. A time on
            // the full hour is left as it is.
            if(start.Minute != 0)
            {
                double closestTime;
                if(start.Minute < 30)
                {   // round up to 30 min
                    closestTime = 30 - start.Minute;
                    start = start.AddMinutes(closestTime);
                }
                else
                {   // round up to nearest 1 hour
                    closestTime = 60 - start.Minute;
                    start = start.AddMinutes(closestTime);
                }
            }
            // Both ends start at the same instant, which gives the pickers an initial value. The
            // setters also format the value texts.
            StartDateTime = start;
            EndDateTime = start;
            // Cleared after the setters have run, because the setters set these flags to true. The
            // defaults therefore count as not chosen.
            mStartTimeInitialized = false;
            mEndTimeInitialized = false;

            // Overwrites the texts the setters have just formatted with prompts, so the screen
            // opens asking for a start and an end. The combined prompts match the date-time mode,
            // which is the default state of IsForDays.
            CurrentStartDateTimeText = mChooseStartDateTimeText;
            CurrentEndDateTimeText = mChooseEndDateTimeText;
            CurrentStartTimeText = mChooseStartTimeText;
            CurrentEndTimeText = mChooseEndTimeText;
            CurrentStartDateText = mChooseStartDateText;
            CurrentEndDateText = mChooseEndDateText;
        }

        /// <summary>
        /// Translates every prompt once. The results are kept because IsForDays, the text helpers
        /// and the title properties read them repeatedly.
        /// </summary>
        private void LoadTranslation()
        {
            mChooseStartTimeText = Text.Format(Messages.Messages.availability_request_choosetime_starttime_message, Code.Common.Services.Text.TextType.Default);
            mChooseStartDateText = Text.Format(Messages.Messages.availability_request_choosetime_startdate_message, Code.Common.Services.Text.TextType.Default);
            mChooseStartDateTimeText = Text.Format(Messages.Messages.availability_request_choosetime_startdatetime_message, Code.Common.Services.Text.TextType.Default);

            mChooseEndTimeText = Text.Format(Messages.Messages.availability_request_choosetime_endtime_message, Code.Common.Services.Text.TextType.Default);
            mChooseEndDateText = Text.Format(Messages.Messages.availability_request_choosetime_enddate_message, Code.Common.Services.Text.TextType.Default);
            mChooseEndDateTimeText = Text.Format(Messages.Messages.availability_request_choosetime_enddatetime_message, Code.Common.Services.Text.TextType.Default);
        }

        /// <summary>
        /// Changing the mode updates the combined texts. A chosen value is reformatted with the
        /// date or date-time pattern, and an unchosen one swaps to the matching prompt. The
        /// separate date and time texts are only reformatted when a value has been chosen.
        /// </summary>
        public bool IsForDays
        {
            get { return mIsForDays; }
            set
            {
                mIsForDays = value;
                
                if(mStartTimeInitialized)
                {
                    UpdateStartDateTimeTexts();
                }
                else
                {
                    CurrentStartDateTimeText = mIsForDays ? mChooseStartDateText : mChooseStartDateTimeText;
                }

                if(mEndTimeInitialized)
                {
                    UpdateEndDateTimeTexts();
                }
                else
                {
                    CurrentEndDateTimeText = mIsForDays ? mChooseEndDateText : mChooseEndDateTimeText;
                }
                // TimesAreRelevant is derived from this flag and has no setter, so its change
                // notification is raised here.
                RaisePropertyChanged(() => IsForDays);
                RaisePropertyChanged(() => TimesAreRelevant);
            }
        }

        public bool TimesAreRelevant
        {
            get
            {
                return !mIsForDays;
            }
        }

        /// <summary>
        /// Any assignment, including one from a bound picker, counts as a choice and refreshes all
        /// three start texts.
        /// </summary>
        public DateTime StartDateTime
        {
            get { return mStartDateTime; }
            set
            {
                mStartDateTime = value;
                mStartTimeInitialized = true;
                RaisePropertyChanged(() => StartDateTime);
                
                UpdateStartDateTimeTexts();
            }
        }

        /// <summary>
        /// Same as StartDateTime, for the end of the period.
        /// </summary>
        public DateTime EndDateTime
        {
            get { return mEndDateTime; }
            set
            {
                mEndDateTime = value;
                mEndTimeInitialized = true;
                RaisePropertyChanged(() => EndDateTime);

                UpdateEndDateTimeTexts();
            }
        }

        /// <summary>
        /// Both notifications are raised so that views bound to either flag refresh. The setter
        /// itself does not clear the other flag.
        /// </summary>
        public bool IsAvailableRequest
        {
            get { return mIsAvailableRequest; }
            set
            {
                mIsAvailableRequest = value;
                RaisePropertyChanged(() => IsAvailableRequest);
                RaisePropertyChanged(() => IsUnavailableRequest);
            }
        }

        public bool IsUnavailableRequest
        {
            get { return mIsUnavailableRequest; }
            set
            {
                mIsUnavailableRequest = value;
                RaisePropertyChanged(() => IsAvailableRequest);
                RaisePropertyChanged(() => IsUnavailableRequest);
            }
        }

        public string Note
        {
            get { return mNote; }
            set
            {
                mNote = value;
                RaisePropertyChanged(() => Note);
            }
        }

        /// <summary>
        /// Private setter, so only Prepare replaces the list.
        /// </summary>
        public List<AvailabilityReason> AvailabilityReasons
        {
            get { return mAvailabilityReasons; }
            private set
            {
                mAvailabilityReasons = value;
                RaisePropertyChanged(() => AvailabilityReasons);
            }
        }

        /// <summary>
        /// Also raises ReasonText, because that property is derived from the selection.
        /// </summary>
        public AvailabilityReason SelectedReason
        {
            get { return mSelectedReason; }
            set
            {
                mSelectedReason = value;
                RaisePropertyChanged(() => SelectedReason);
                RaisePropertyChanged(() => ReasonText);
            }
        }

        /// <summary>
        /// Falls back to the select-reason label until a reason is picked.
        /// </summary>
        public string ReasonText
        {
            get
            {
                return SelectedReason != null ? SelectedReason.UnavailabilityReasonText : SelectReasonLabelText;
            }
        }

        /// <summary>
        /// Fills the separate date and time texts with fixed patterns, and the combined text with
        /// the pattern for the current mode.
        /// </summary>
        private void UpdateStartDateTimeTexts()
        {
            CurrentStartDateText = StartDateTime.Convert(DateFormat, mCulture);
            CurrentStartTimeText = StartDateTime.Convert(TimeFormat, mCulture);
            CurrentStartDateTimeText = GetCurrentStartTimeText(mCulture);
        }

        /// <summary>
        /// Uses DateFormat in whole-day mode and DateTimeFormat otherwise. If Convert yields null
        /// or empty, the prompt for the current mode is returned instead, so the field is never
        /// blank.
        /// </summary>
        private string GetCurrentStartTimeText(CultureInfo culture)
        {
            string dateTimeText = StartDateTime.Convert(IsForDays ? DateFormat : DateTimeFormat, culture);
            if (string.IsNullOrEmpty(dateTimeText))
            {
                dateTimeText = IsForDays ? mChooseStartDateText : mChooseStartDateTimeText;
            }
            return dateTimeText;
        }

        private void UpdateEndDateTimeTexts()
        {
            CurrentEndDateText = EndDateTime.Convert(DateFormat, mCulture);
            CurrentEndTimeText = EndDateTime.Convert(TimeFormat, mCulture);
            CurrentEndDateTimeText = GetCurrentEndTimeText(mCulture);
        }

        /// <summary>
        /// Mirrors GetCurrentStartTimeText for the end value.
        /// </summary>
        private string GetCurrentEndTimeText(CultureInfo culture)
        {
            string dateTimeText = EndDateTime.Convert(IsForDays ? DateFormat : DateTimeFormat, culture);
            if(string.IsNullOrEmpty(dateTimeText))
            {
                dateTimeText = IsForDays ? mChooseEndDateText : mChooseEndDateTimeText;
            }
            return dateTimeText;
        }

        /// <summary>
        /// The setters are private; only Prepare(parameters), IsForDays and the update helpers
        /// write these texts.
        /// </summary>
        public string CurrentStartDateText
        {
            get
            {
                return mStartDateText;
            }
            private set
            {
                mStartDateText = value;
                RaisePropertyChanged(() => CurrentStartDateText);
            }
        }

        public string CurrentStartTimeText
        {
            get
            {
                return mStartTimeText;
            }
            private set
            {
                mStartTimeText = value;
                RaisePropertyChanged(() => CurrentStartTimeText);
            }
        }

        public string CurrentStartDateTimeText
        {
            get
            {
                return mStartDateTimeText;
            }
            private set
            {
                mStartDateTimeText = value;
                RaisePropertyChanged(() => CurrentStartDateTimeText);
            }
        }

        public string CurrentEndDateText
        {
            get
            {
                return mEndDateText;
            }
            private set
            {
                mEndDateText = value;
                RaisePropertyChanged(() => CurrentEndDateText);
            }
        }

        public string CurrentEndTimeText
        {
            get
            {
                return mEndTimeText;
            }
            private set
            {
                mEndTimeText = value;
                RaisePropertyChanged(() => CurrentEndTimeText);
            }
        }

        public string CurrentEndDateTimeText
        {
            get
            {
                return mEndDateTimeText;
            }
            private set
            {
                mEndDateTimeText = value;
                RaisePropertyChanged(() => CurrentEndDateTimeText);
            }
        }

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public IMvxAsyncCommand AvailableClickedCommand => mAvailableClickedCommand ?? (mAvailableClickedCommand = new MvxAsyncCommand(async () => await ExecuteAvailableClickedCommand()));

        public IMvxAsyncCommand UnavailableClickedCommand => mUnavailableClickedCommand ?? (mUnavailableClickedCommand = new MvxAsyncCommand(async () => await ExecuteUnavailableClickedCommand()));

        public IMvxAsyncCommand<bool> AllDaySwitchClickedCommand => mAllDaySwitchClickedCommand ?? (mAllDaySwitchClickedCommand = new MvxAsyncCommand<bool>(async (on) => await ExecuteAllDaySwitchClickedCommand(on)));

        /// <summary>
        /// Runs the whole validate-and-send sequence.
        /// </summary>
        public IMvxAsyncCommand SaveCommand => mSaveCommand ?? (mSaveCommand = new MvxAsyncCommand(DoValidateAndSendAvailabilityRequest));

        private Task ExecuteAllDaySwitchClickedCommand(bool on)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets both flags so that exactly one of them is true after a tap.
        /// </summary>
        private Task ExecuteAvailableClickedCommand()
        {
            IsAvailableRequest = true;
            IsUnavailableRequest = false;
            return Task.CompletedTask;
        }

        private Task ExecuteUnavailableClickedCommand()
        {
            IsAvailableRequest = false;
            IsUnavailableRequest = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Label texts are translated again on every read and raise no change notifications.
        /// </summary>
        public string AllDayLabelText => Text.Format(Messages.Messages.availability_request_allday_message, Code.Common.Services.Text.TextType.Default);

        public string StartLabelText => Text.Format(Messages.Messages.availability_request_start_message, Code.Common.Services.Text.TextType.Default);

        public string EndLabelText => Text.Format(Messages.Messages.availability_request_end_message, Code.Common.Services.Text.TextType.Default);

        public string AvailableText => Text.Format(Messages.Messages.availability_available_message, Code.Common.Services.Text.TextType.Default);

        public string UnavailableText => Text.Format(Messages.Messages.availability_unavailable_message, Code.Common.Services.Text.TextType.Default);

        public string ReasonLabelText => Text.Format(Messages.Messages.availability_request_reason_message, Code.Common.Services.Text.TextType.Default);

        public string NoteLabelText => Text.Format(Messages.Messages.availability_request_note_message, Code.Common.Services.Text.TextType.Default);

        public string NoteHintText => Text.Format(Messages.Messages.availability_request_note_hint_message, Code.Common.Services.Text.TextType.Default);

        /// <summary>
        /// Picker titles follow the current mode, using the cached prompts.
        /// </summary>
        public string SelectStartTimeTitleText
        {
            get { return IsForDays ? mChooseStartDateText : mChooseStartDateTimeText; }
        }

        public string SelectEndTimeTitleText
        {
            get { return IsForDays ? mChooseEndDateText : mChooseEndDateTimeText; }
        }

        public string SelectReasonLabelText => Text.Format(Messages.Messages.availability_request_selectreason_message, Code.Common.Services.Text.TextType.Default);

        /// <summary>
        /// Shows the loader first. This method hides it only when validation fails; the response
        /// handlers hide it on both the success and the error path. Validation runs on the values
        /// as entered, and the whole-day adjustment is applied only afterwards, just before
        /// sending.
        /// </summary>
        private async Task DoValidateAndSendAvailabilityRequest()
        {
            IsLoaderVisible = true;
            AvailabilityData requestData = CreateAvailabilityRequestData();
            AvailabilityValidationResult validationResult = ValidateAvailabilityData(requestData, IsForDays);
            if (!validationResult.Valid)
            {
                IsLoaderVisible = false;
                AppInteraction.ShowMessage(validationResult.ValidationErrorTitle, validationResult.ValidationErrorMessage);
                return;
            }
            CorrectValidatedAvailabilityDateTimes(requestData);

            await SendAvailabilityRequestToServer(requestData);
        }

        /// <summary>
        /// Copies the screen state into a new request. UnavailabilityReasonIndex is -1 for an
        /// availability request, the selected reason's index for an unavailability request, and 0
        /// when no reason is picked, which CheckMandatoryReason treats as missing. With neither
        /// flag set, the type falls back to Unavailable, but validation rejects that case before
        /// the reason check.
        /// </summary>
        private AvailabilityData CreateAvailabilityRequestData()
        {
            var availabilityRequest = new AvailabilityData();
            availabilityRequest.AvailabilityType = IsAvailableRequest ? AvailabilityTypes.Available : AvailabilityTypes.Unavailable;
            availabilityRequest.DateFrom = StartDateTime;
            availabilityRequest.DateTo = EndDateTime;
            availabilityRequest.Note = Note;
            availabilityRequest.UnavailabilityReasonIndex = IsAvailableRequest ? -1 : SelectedReason != null ? SelectedReason.UnavailabilityReasonIndex : 0;
            return availabilityRequest;
        }

        /// <summary>
        /// Reads StartDateTime and EndDateTime again instead of the values in availabilityData. In
        /// whole-day mode it passes them by reference to DateUtils.AdjustToHoleDay, and the results
        /// overwrite DateFrom and DateTo.
        /// </summary>
        private void CorrectValidatedAvailabilityDateTimes(AvailabilityData availabilityData)
        {
            var startDateTime = StartDateTime;
            var endDateTime = EndDateTime;

            if (IsForDays)
            {
                DateUtils.AdjustToHoleDay(ref startDateTime, ref endDateTime);
            }

            availabilityData.DateFrom = startDateTime;
            availabilityData.DateTo = endDateTime;
        }

        /// <summary>
        /// Only a Success status reaches the feedback handling; every other status goes to the
        /// shared error handling.
        /// </summary>
        private async Task SendAvailabilityRequestToServer(AvailabilityData availabilityRequest)
        {
            
            DataServiceResult<AvailabilityRequestResponse> result = await AvailabilityService.SendAvailabilityAsync(availabilityRequest);

            if (result.Status == ServiceStatus.Success)
            {
                HandleAvailabilityRequestResponse(result.Data, availabilityRequest);
            }
            else
            {
                await HandleInvalidStatus(result.Status);
            }
        }

        /// <summary>
        /// Hides the loader, then hands the status to the base error handling.
        /// </summary>
        private async Task HandleInvalidStatus(ServiceStatus status)
        {
            IsLoaderVisible = false;
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Maps the server feedback to a title and a message. An empty feedback and the two
        /// approval cases count as accepted and set canClose. Each rejection keeps the screen open
        /// so the user can change the request. An unknown feedback shows the general error message
        /// with an empty title.
        /// </summary>
        private void HandleAvailabilityRequestResponse(AvailabilityRequestResponse iplanResponse, AvailabilityData originalData)
        {
            var canClose = false;

            string title = string.Empty;
            string message = string.Empty;

            if (string.IsNullOrEmpty(iplanResponse.deviatingAvailabilityRequestFeedback))
            {
                title = Text.Format(TextRequestAccepted, Code.Common.Services.Text.TextType.Default);
                message = GetIsAvailableRequestText();
                canClose = true;
            }
            else
            {
                // Feedback values are compared as exact, case-sensitive strings.
                switch (iplanResponse.deviatingAvailabilityRequestFeedback)
                {
                    case "RequestWillBeHandled":
                        title = Text.Format(TextRequestAccepted, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(Messages.Messages.availability_request_response_approvedbyplanner, Code.Common.Services.Text.TextType.Default);
                        canClose = true;
                        break;
                    case "RequestApproved":
                        title = Text.Format(TextRequestAccepted, Code.Common.Services.Text.TextType.Default);
                        message = GetIsAvailableRequestText();
                        canClose = true;
                        break;
                    case "RequestRejectedOverlapWithSpecialDay":
                        title = Text.Format(TextKeyRequestUnsuccessfull, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(Messages.Messages.availability_request_response_overlapwithspecialday, Code.Common.Services.Text.TextType.Default);
                        break;
                    // A published shift and a communicated shift give the same overlap message.
                    case "RequestRejectedOverlapWithPublishedShift":
                        title = Text.Format(TextKeyRequestUnsuccessfull, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(TextOverlapWithShift, Code.Common.Services.Text.TextType.Default);
                        break;
                    case "RequestRejectedOverlapWithCommunicatedShift":
                        title = Text.Format(TextKeyRequestUnsuccessfull, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(TextOverlapWithShift, Code.Common.Services.Text.TextType.Default);
                        break;
                    case "RequestNotAllowedToUpdateDeviatingAvailability":
                        title = Text.Format(TextKeyRequestUnsuccessfull, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(Messages.Messages.availability_request_response_notallowedtoupdatedeviatingavailability, Code.Common.Services.Text.TextType.Default);
                        break;
                    case "RequestExceededMaxPeriod":
                        title = Text.Format(TextKeyRequestUnsuccessfull, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(Messages.Messages.availability_request_response_maxdaysexceeded, Code.Common.Services.Text.TextType.Default);
                        break;
                    case "RequestRejectedOverlapWithCalledUpShift":
                        title = Text.Format(TextKeyRequestUnsuccessfull, Code.Common.Services.Text.TextType.Default);
                        message = Text.Format(Messages.Messages.availability_request_response_overlapwithcalledupshift, Code.Common.Services.Text.TextType.Default);
                        break;
                    default:
                        message = TranslatedGeneralErrorMessage;
                        break;
                }
            }

            // The success event is sent for every Success response, whatever the feedback. For
            // unavailability requests it carries the selected reason's ToString, or an empty
            // string when no reason is picked.
            if (IsAvailableRequest)
            {
                SendAnalytics(AnalyticsEvents.event_add_availability_request_success,null);
            }
            else
            {
                SendAnalytics(AnalyticsEvents.event_add_unavailable_request_success, new Dictionary<string, object> {
                    { AnalyticsEvents.parameter_unavailable_reason , SelectedReason?.ToString() ?? string.Empty }
                });
            }

            IsLoaderVisible = false;
            // Passed both as the OK button action and as the box's second callback. Only when
            // canClose is set does it publish a refresh for the year and week number of the
            // adjusted DateFrom and close this screen; otherwise dismissing does nothing more.
            async Task OkAction() {
                if (canClose)
                {
                    // If the messenger cannot be resolved, the publish is skipped but the screen
                    // still closes.
                    DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new PresentAndRefreshAvailabilityWeekMessage(this, originalData.DateFrom.Year, originalData.DateFrom.GetWeekOfYear()));
                    await NavigationService.Close(this);
                }
            }
            AppInteraction.ShowActionBox(title, message, new MessageOption(StrOk, OkAction), OkAction);
        }

        /// <summary>
        /// Logs the cancel event before the base back handling runs.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            SendAnalytics(AnalyticsEvents.event_cancel_availability_request, null);
            return base.ExecuteBackCommand();
        }

        /// <summary>
        /// Returns the first failing rule, checked in this order: start chosen, end chosen, type
        /// chosen, reason present for unavailability, whole-day start after today, end after start,
        /// start after now, and note within 255 characters. The type check comes before the reason
        /// check because an unset type is built as Unavailable.
        /// </summary>
        private AvailabilityValidationResult ValidateAvailabilityData(AvailabilityData availabilityData, bool isWholeDay)
        {
            if(!mStartTimeInitialized)
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.NoStartDateTime, Text.Format(TextInvalidPeriod, Code.Common.Services.Text.TextType.Default), Text.Format(Messages.Messages.availability_request_validation_invalidstartdate, Code.Common.Services.Text.TextType.Default));
            }

            if (!mEndTimeInitialized)
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.NoEndDateTime, Text.Format(TextInvalidPeriod, Code.Common.Services.Text.TextType.Default), Text.Format(Messages.Messages.availability_request_validation_invalidenddate, Code.Common.Services.Text.TextType.Default));
            }

            if (!IsUnavailableRequest && !IsAvailableRequest)
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.AvailabilityNotSelected,
                    string.Empty, Text.Format(Messages.Messages.availability_request_validation_invalidavailabilitytype, Code.Common.Services.Text.TextType.Default));
            }

            if (!CheckMandatoryReason(availabilityData))
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.NoReasonSelected, string.Empty, Text.Format(Messages.Messages.availability_request_validation_reasonmandatory, Code.Common.Services.Text.TextType.Default));
            }

            // In whole-day mode the start date must be tomorrow or later. A request for today is
            // rejected even if the chosen time is still ahead.
            if (isWholeDay && availabilityData.DateFrom.Date <= DateTime.Now.Date)
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.PastStartDate, Text.Format(TextInvalidPeriod, Code.Common.Services.Text.TextType.Default), Text.Format(TextStartDateBeforeNow, Code.Common.Services.Text.TextType.Default));
            }

            // Whole-day mode compares dates only, so a start and end on the same day pass. Timed
            // mode needs the end strictly after the start, so 10:00 to 10:00 is rejected.
            if (isWholeDay)
            {
                if (availabilityData.DateTo.Date < availabilityData.DateFrom.Date)
                {
                    return new AvailabilityValidationResult(AvailabilityValidationStatus.EndDateBeforeStartDate, Text.Format(TextInvalidPeriod, Code.Common.Services.Text.TextType.Default), Text.Format(TextEndDateBeforeStartDate, Code.Common.Services.Text.TextType.Default));
                }
            }
            else
            {
                if (availabilityData.DateTo <= availabilityData.DateFrom)
                {
                    return new AvailabilityValidationResult(AvailabilityValidationStatus.EndDateBeforeStartDate, Text.Format(TextInvalidPeriod, Code.Common.Services.Text.TextType.Default), Text.Format(TextEndDateBeforeStartDate, Code.Common.Services.Text.TextType.Default));
                }
            }


            // Applies in both modes and compares the full date-time, so a start that has slipped
            // into the past while the screen was open is also rejected.
            if (availabilityData.DateFrom <= DateTime.Now)
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.PastStartDate, Text.Format(TextInvalidPeriod, Code.Common.Services.Text.TextType.Default), Text.Format(TextStartDateBeforeNow, Code.Common.Services.Text.TextType.Default));
            }
            // A null note passes, because the null-conditional yields null and the comparison is
            // then false.
            if (availabilityData.Note?.Length > 255)
            {
                return new AvailabilityValidationResult(AvailabilityValidationStatus.NoteMaxCharaters, Text.Format(Messages.Messages.availability_request_validation_invalidnotemaxcharacters_title, Code.Common.Services.Text.TextType.Default), Text.Format(Messages.Messages.availability_request_validation_invalidnotemaxcharacters_message, Code.Common.Services.Text.TextType.Default));
            }

            return new AvailabilityValidationResult(AvailabilityValidationStatus.Valid,string.Empty, string.Empty);
        }

        /// <summary>
        /// Only unavailability requests need a reason. Index 0 is the value
        /// CreateAvailabilityRequestData uses when no reason is selected.
        /// </summary>
        private bool CheckMandatoryReason(AvailabilityData data)
        {
            bool result = true;
            if (data.AvailabilityType == AvailabilityTypes.Unavailable)
            {
                result = data.UnavailabilityReasonIndex != 0;
            }
            return result;
        }

        /// <summary>
        /// Chooses the accepted message according to the current request type.
        /// </summary>
        private string GetIsAvailableRequestText() => Text.Format(IsAvailableRequest ? Messages.Messages.availability_request_response_availability_accepted_message : Messages.Messages.availability_request_response_unavailability_accepted_message, Code.Common.Services.Text.TextType.Default);
    }
}
