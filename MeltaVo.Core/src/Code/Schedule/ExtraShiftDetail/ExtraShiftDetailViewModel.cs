/*
 * Backs the detail screen for one extra shift, which is passed in through Prepare and kept across
 * recreation through the saved bundle. Accepting the shift goes through a confirmation dialog and
 * then a notify task that calls the shifts service. The service reports a result code to the
 * success callback or a service status to the failure callback. The other buttons open the shift's
 * video, website or map address in a browser, or confirm and then place a phone call to the
 * planner, sending analytics along the way.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System;
using System.Drawing;
using System.Threading.Tasks;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Schedule.ExtraShiftDetail
{
    public class ExtraShiftDetailViewModel : BaseViewModel, IMvxViewModel<ExtraShift>
    {
        private readonly IShiftsService _shiftsService;
        private readonly IDialogService _dialogService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// The private setter raises change notification manually, so bindings refresh when Prepare
        /// or bundle restore replaces the shift.
        /// </summary>
        private ExtraShift _extraShiftItem;
        public ExtraShift ExtraShiftItem
        {
            get => _extraShiftItem;
            private set
            {
                _extraShiftItem = value;

                RaisePropertyChanged(() => ExtraShiftItem);
            }
        }

        private MvxNotifyTask _acceptExtraShiftNotifyTask;

        /// <summary>
        /// Static so it can be read without an instance. GetAnalyticsComponentName returns the same
        /// value.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.ExtrasShiftsDetail;

        /// <summary>
        /// Dialog and toast texts are formatted on each read. The cancel text is shared by both
        /// dialogs.
        /// </summary>
        private string _acceptShiftTitleText => TextService.Format(Messages.Messages.shift_extrashift_detail_alert_title, TextType.Title);
        private string _acceptShiftBodyText => TextService.Format(Messages.Messages.shift_extrashift_detail_alert_body, TextType.Body);
        private string _acceptShiftPositiveButtonText => TextService.Format(Messages.Messages.shift_extrashift_detail_alert_accept_action, TextType.Action);
        private string _acceptShiftNegativeButtonText => TextService.Format(Messages.Messages.actions_cancel_action, TextType.Action);
        private string _toastAcceptedSuccessText => TextService.Format(Messages.Messages.shift_extrashift_detail_accepted_succes_action, TextType.Label);
        private string _toastAcceptedErrorText => TextService.Format(Messages.Messages.shift_extrashift_detail_accepted_error_action, TextType.Label);
        private string _scheduleCallDialogTitleText => TextService.Format(Messages.Messages.shift_extrashift_call_message_title, TextType.Title);
        private string _scheduleCallDialogBodyText => TextService.Format(Messages.Messages.shift_extrashift_call_message_body, TextType.Body);
        private string _scheduleCallDialogPositiveText => TextService.Format(Messages.Messages.shift_extrashift_call_action, TextType.Action);
        private string _scheduleCallDialogNegativeText => TextService.Format(Messages.Messages.actions_cancel_action, TextType.Action);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// ScreenTitle and TitleText read the same message.
        /// </summary>
        public string ScreenTitle => TextService.Format(Messages.Messages.shift_extrashift_details_title, TextType.Title);
        public string TitleText => TextService.Format(Messages.Messages.shift_extrashift_details_title, TextType.Title);
        public string AcceptButtonTitleText => TextService.Format(Messages.Messages.shift_extrashift_actions_accept_action, TextType.Action);
        public string DateTimeTitleText => TextService.Format(Messages.Messages.shift_extrashift_detail_datetime_title, TextType.Title);
        public string CompanyTitleText => TextService.Format(Messages.Messages.shift_extrashift_detail_customer_title, TextType.Title);
        public string TaskTitleText => TextService.Format(Messages.Messages.shift_extrashift_detail_task_title, TextType.Title);
        public string LocationTitleText => TextService.Format(Messages.Messages.shift_extrashift_detail_location_title, TextType.Title);
        public string InfoTitleText => TextService.Format(Messages.Messages.shift_extrashift_detail_info_title, TextType.Title);
        public string ButtonTextWebsite => TextService.Format(Messages.Messages.shift_extrashift_detail_button_website_action, TextType.Action);
        public string ButtonTextLocation => TextService.Format(Messages.Messages.shift_extrashift_detail_button_location_action, TextType.Action);
        public string ButtonTextVideo => TextService.Format(Messages.Messages.shift_extrashift_detail_button_video_action, TextType.Action);
        public string ButtonTextPlanner => TextService.Format(Messages.Messages.shift_extrashift_detail_button_scheduler_action, TextType.Action);

        /// <summary>
        /// Fixed image resource names for the bound view.
        /// </summary>
        public string ImageResourceWarning => "basic_warning";
        public string ImageResourceDateAndTime => "basic_calendar";
        public string ImageResourceTask => "basic_briefcase";
        public string ImageResourceCompany => "basic_location";
        public string ImageResourceLocation => "basic_marker";
        public string WebsiteButtonImageResource => "basic_web";
        public string LocationButtonImageResource => "basic_gps";
        public string VideoButtonImageResource => "media_play";
        public string PlannerButtonImageResource => "contact_phone";

        /// <summary>
        /// Each read builds a new command object bound to the matching handler.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedAcceptAsyncCommand => new MvxAsyncCommand(execute: ExecuteAcceptShiftCommandAsync);
        public IMvxAsyncCommand ButtonClickedPlannerCommand => new MvxAsyncCommand(execute: ExecuteButtonClickedPlannerCommandAsync);
        public IMvxAsyncCommand ButtonClickedVideoCommand => new MvxAsyncCommand(execute: VideoButtonClicked);
        public IMvxAsyncCommand ButtonClickedWebsiteCommand => new MvxAsyncCommand(execute: WebsiteButtonClicked);
        public IMvxAsyncCommand ButtonClickedLocationCommand => new MvxAsyncCommand(execute: MapButtonClicked);

        /// <summary>
        /// Title and subtitle colours come from the shared colour set.
        /// </summary>
        public Color TitleTextTintColor => ColorSets.BrandColor;
        public Color SubTitleTintColor => ColorSets.BodyText;

        /// <summary>
        /// Holds the running accept operation so the view can bind to its state. MvxNotifyTask
        /// captures the operation's faults instead of rethrowing them.
        /// </summary>
        public MvxNotifyTask AcceptExtraShiftNotifyTask
        {
            get => _acceptExtraShiftNotifyTask;
            private set => SetProperty(ref _acceptExtraShiftNotifyTask, value);
        }

        public ExtraShiftDetailViewModel(
            IShiftsService shiftsService,
            IDeviceInfoService deviceInfoService,
            IDialogService dialogService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _shiftsService = shiftsService;
            _deviceInfoService = deviceInfoService;
            _dialogService = dialogService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        /// <summary>
        /// A null parameter is ignored, leaving any item already set.
        /// </summary>
        public void Prepare(ExtraShift parameter)
        {
            if (parameter != null)
            {
                ExtraShiftItem = parameter;
            }
        }

        /// <summary>
        /// Adds nothing beyond the base initialization.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
        }

        /// <summary>
        /// Stores the current shift under its property name so that ReloadFromBundle can restore it
        /// after the view model is recreated.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(ExtraShiftItem), ExtraShiftItem);
        }

        /// <summary>
        /// Restores the shift saved by SaveStateToBundle under the same key.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ExtraShiftItem = ReloadFromBundle(state, nameof(ExtraShiftItem), ExtraShiftItem);
        }

        /// <summary>
        /// Only shows the confirmation dialog. The service is called from the positive-button
        /// callback.
        /// </summary>
        private async Task ExecuteAcceptShiftCommandAsync()
        {
            await _dialogService?.ShowDoubleButtonDialog(
                dialogSettings: new DialogSettings
                {
                    TitleText = _acceptShiftTitleText,
                    BodyText = _acceptShiftBodyText,
                    PositiveButtonText = _acceptShiftPositiveButtonText,
                    NegativeButtonText = _acceptShiftNegativeButtonText
                },
                buttonPositiveClickedAction: AcceptShiftPositiveButtonClicked,
                buttonNegativeClickedAction: AcceptShiftNegativeButtonClicked,
                closeAction: AcceptShiftCloseButtonClicked);
        }

        /// <summary>
        /// Starts the request in a notify task and returns at once, so the dialog callback
        /// completes without waiting for the service call.
        /// </summary>
        private Task AcceptShiftPositiveButtonClicked(bool isChecked)
        {
            AcceptExtraShiftNotifyTask = MvxNotifyTask.Create(AcceptExtraShiftAsync);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The outcome arrives through one of the two callbacks rather than as a return value.
        /// </summary>
        private async Task AcceptExtraShiftAsync()
        {
            await _shiftsService.ApproveExtraShiftAsync(
                shiftId: ExtraShiftItem.ShiftId,
                onSuccess: OnAcceptShiftSuccessAsync,
                onFailure: OnAcceptShiftFailure);
        }

        /// <summary>
        /// Receives the service's result code. Only Success closes the screen.
        /// </summary>
        private async Task OnAcceptShiftSuccessAsync(ApproveExtraShiftResultEnum result)
        {
            switch (result)
            {
                case ApproveExtraShiftResultEnum.Success:
                    SendAnalytics(AnalyticsEvents.event_accept_extra_shift);
                    // The screen closes before the toast appears, and the toast is tagged with the
                    // extra-shifts list's analytics name rather than this screen's.
                    await NavigationService.Close(this);
                    await AppToastService.ShowToast(_toastAcceptedSuccessText, ScheduleExtraShiftsSubViewModel.AnalyticsComponentName, ToastState.Positive);
                    break;
                // Known rejection reasons show their own localized text for longer.
                case ApproveExtraShiftResultEnum.EmployeeAlreadyPlanned:
                case ApproveExtraShiftResultEnum.ViolationOfWorkingHours:
                case ApproveExtraShiftResultEnum.EmployeeNotEmployed:
                case ApproveExtraShiftResultEnum.ShiftProvisioned:
                case ApproveExtraShiftResultEnum.EmployeeSick:
                case ApproveExtraShiftResultEnum.EmployeeNotEligible:
                case ApproveExtraShiftResultEnum.Expired:
                    // GetText turns the result code into its own localized label.
                    await AppToastService.ShowToast(result.GetText(TextService, TextType.Label), AnalyticsComponentName, ToastState.Negative, ToastDuration.Long);
                    break;
                // Any other result code falls back to the generic acceptance error text.
                default:
                    await AppToastService.ShowToast(_toastAcceptedErrorText, AnalyticsComponentName, ToastState.Negative, ToastDuration.Long);
                    break;
            }
        }

        /// <summary>
        /// Passes the status and the service method's name to the shared error handler.
        /// </summary>
        private async Task OnAcceptShiftFailure(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_shiftsService.ApproveExtraShiftAsync));
        }

        /// <summary>
        /// These no-op handlers are still needed because the dialog takes callbacks for all three
        /// outcomes.
        /// </summary>
        private Task AcceptShiftNegativeButtonClicked(bool isChecked)
        {
            return Task.CompletedTask;
        }

        private Task AcceptShiftCloseButtonClicked()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing when there is no shift or no video URL. If the browser fails to open, a
        /// general error toast tagged with this handler's name is shown.
        /// </summary>
        private async Task VideoButtonClicked()
        {
            if (ExtraShiftItem == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(ExtraShiftItem.Videourl))
            {
                var success = await BrowserUtils.OpenAsync(ExtraShiftItem.Videourl, ButtonTextVideo);
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(VideoButtonClicked));
                }
            }
        }

        /// <summary>
        /// Same flow as the video button, but using the website URL.
        /// </summary>
        private async Task WebsiteButtonClicked()
        {
            if (ExtraShiftItem == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(ExtraShiftItem.Weburl))
            {
                var success = await BrowserUtils.OpenAsync(ExtraShiftItem.Weburl, ButtonTextWebsite);
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(WebsiteButtonClicked));
                }
            }
        }

        private async Task MapButtonClicked()
        {
            if (ExtraShiftItem == null)
            {
                return;
            }

            // Analytics is sent before the open attempt, so it is recorded even when the browser
            // fails.
            SendAnalytics(AnalyticsEvents.event_view_location_shift, ExtraShiftItem.GetAllExtraShiftEventParameters());

            // Android gets a Google Maps search URL and every other platform gets an Apple Maps
            // query URL.
            var mapsBaseUrl = _deviceInfoService.RuntimePlatform == RuntimePlatform.Android
                ? "https://www.google.com/maps/search/?api=1&query="
                : "https://maps.apple.com/?q=";

            // The address text is appended exactly as GetMapLocationAddress returns it. With no
            // Address, the null-conditional yields null and only the bare base URL is opened.
            var url = mapsBaseUrl + ExtraShiftItem.Address?.GetMapLocationAddress();

            var success = await BrowserUtils.OpenAsync(url: url, clickedText: ButtonTextLocation);
            if (!success)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(MapButtonClicked));
            }
        }

        /// <summary>
        /// The phone call is placed only after the user confirms in this dialog.
        /// </summary>
        private async Task ExecuteButtonClickedPlannerCommandAsync()
        {
            await _dialogService.ShowDoubleButtonDialog(
                dialogSettings: new DialogSettings()
                {
                    TitleText = _scheduleCallDialogTitleText,
                    BodyText = _scheduleCallDialogBodyText,
                    PositiveButtonText = _scheduleCallDialogPositiveText,
                    NegativeButtonText = _scheduleCallDialogNegativeText,
                },
                buttonPositiveClickedAction: OnConfirmCallScheduler,
                buttonNegativeClickedAction: OnCancelCallScheduler,
                closeAction: OnCloseCallScheduler);
        }

        private Task OnConfirmCallScheduler(bool isChecked)
        {
            // ExtraShiftItem must be set here, because both the analytics parameters and the phone
            // number are read from it.
            SendAnalytics(AnalyticsEvents.event_call_scheduler, ExtraShiftItem.GetAllExtraShiftEventParameters());

            PhoneUtils.MakePhoneCall(ExtraShiftItem.PhoneNumber);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Cancelling and closing the dialog send the same cancel analytics event.
        /// </summary>
        private Task OnCancelCallScheduler(bool isChecked)
        {
            SendAnalytics(AnalyticsEvents.event_cancel_call_scheduler, ExtraShiftItem.GetAllExtraShiftEventParameters());

            return Task.CompletedTask;
        }

        private Task OnCloseCallScheduler()
        {
            SendAnalytics(AnalyticsEvents.event_cancel_call_scheduler, ExtraShiftItem.GetAllExtraShiftEventParameters());

            return Task.CompletedTask;
        }
    }
}
