/*
 * Detail screen for one shift. Prepare stores the navigation parameter, and Initialize uses its
 * shift id to request the shift detail through the shifts service. The request is wrapped in an
 * MvxNotifyTask the view can bind to. On success the detail is set on the main thread and the
 * view's scroll-to-top action runs. On failure the status goes to the shared error handler. Only
 * the navigation parameter is kept in the state bundle, so a restored screen still has the shift
 * id to fetch with.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Schedule.ScheduleDetail
{
    /// <summary>
    /// Shows one shift (GET shifts/detail) with its change history.
    /// </summary>
    public class ScheduleDetailViewModel : BaseViewModel, IMvxViewModel<ScheduleDetailNavigationParameter>
    {
        private readonly IShiftsService _shiftsService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private ScheduleDetailNavigationParameter _navigationParameter;
        private ShiftDetail _shiftDetail;
        /// <summary>
        /// Holds the running detail request so bindings can follow its state; it is set only when a
        /// request starts.
        /// </summary>
        private MvxNotifyTask _getScheduleDetailNotifyTask;

        public static string AnalyticsComponentName => ScreenAnalytics.ScheduleDetails;

        public ScheduleDetailViewModel(IShiftsService shiftsService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _shiftsService = shiftsService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string ImageResourceShiftHistory => "basic_clock";

        public ShiftDetail ShiftDetail
        {
            get => _shiftDetail;
            set => SetProperty(ref _shiftDetail, value);
        }

        public MvxNotifyTask GetScheduleDetailNotifyTask
        {
            get => _getScheduleDetailNotifyTask;
            set => SetProperty(ref _getScheduleDetailNotifyTask, value);
        }

        /// <summary>
        /// Set by the view so the view model can scroll the screen back to the top.
        /// </summary>
        public Action ActionScrollToTop { get; set; }

        /// <summary>
        /// Receives the panel's bool argument but ignores it and completes at once.
        /// </summary>
        public IMvxAsyncCommand<bool> ExpansionPanelHistoryClickedCommand => new MvxAsyncCommand<bool>(_ => Task.CompletedTask);

        public void Prepare(ScheduleDetailNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        public override Task Initialize()
        {
            // No request is made without a parameter, nor when a detail is already loaded, so a
            // second Initialize does not refetch.
            if (_navigationParameter != null && ShiftDetail == null)
            {
                GetScheduleDetailNotifyTask = MvxNotifyTask.Create(() => _shiftsService.GetDetail(_navigationParameter.ShiftId, OnGetDetailSuccessAsync, OnGetDetailFailureAsync));
            }

            return base.Initialize();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Saved under the field's name, the same key ReloadFromBundle reads.
            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _navigationParameter = ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);
        }

        private Task OnGetDetailSuccessAsync(ShiftDetail shiftDetail)
        {
            // Setting the bound property and scrolling both run on the main thread.
            return InvokeOnMainThreadAsync(() =>
            {
                ShiftDetail = shiftDetail;
                // If the view has not set the action, the detail is shown without scrolling.
                ActionScrollToTop?.Invoke();
            });
        }

        private async Task OnGetDetailFailureAsync(ServiceStatus status)
        {
            // The method name is passed with the status to name the failed call.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IShiftsService.GetDetail));
        }
    }
}
