/*
 * Shows a screen with a logo, explanatory body text and one action button. On each appearance it
 * publishes MainViewModelChangeTitleMessage with the localized header title. The button wraps the
 * external URL lookup for NavigationType.DORVIMEXLeave in an MvxNotifyTask, exposed as LoaderTask
 * so the view can bind to its progress. The success callback opens the returned URL in the browser
 * and shows a general error toast when the URL is null or empty or the browser fails to open. The
 * failure callback forwards the service status to the error handling service on the main thread.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Common.Utils.ExternalNavigation;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using NavigationType = MeltaVo.Core.Code.Common.Utils.ExternalNavigation.NavigationType;

namespace MeltaVo.Core.Code.LeaveDORVIMEX
{
    public class LeaveDORVIMEXViewModel : BaseViewModel
    {
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxMessenger _messenger;

        private MvxNotifyTask _loaderTask;

        private string _headerTitle => TextService.Format(Messages.Messages.leavebmc_screentitle, TextType.Title);

        public static new string AnalyticsComponentName = ScreenAnalytics.LeaveDorvimex;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string ImageResource => "DORVIMEX_yacht_logo";

        public string BodyText => TextService.Format(Messages.Messages.leavebmc_explanation_body, TextType.Body);

        public string ButtonText => TextService.Format(Messages.Messages.leavebmc_button_action, TextType.Action);

        public IMvxAsyncCommand OpenDORVIMEXLeaveExternalURLAsyncCommand => new MvxAsyncCommand(ExecuteOpenDORVIMEXLeaveExternalURLCommandAsync);

        /// <summary>
        /// Each command run replaces this task, so bindings follow the latest lookup.
        /// </summary>
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        public LeaveDORVIMEXViewModel(IServiceErrorHandlingService serviceErrorHandlingService,
                                      IMvxMessenger messenger)
        {
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _messenger = messenger;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Republished whenever the view appears, so the header shows this screen's title again
            // after returning from another screen.
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        private async Task ExecuteOpenDORVIMEXLeaveExternalURLCommandAsync()
        {
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await ExternalNavigationUtils.GetExternalUrlAsync(NavigationType.DORVIMEXLeave, GetExternalUrlSuccessAsync, GetExternalUrlFailureAsync);
            });

            await LoaderTask.Task;
        }

        private async Task GetExternalUrlSuccessAsync(string externalLeaveUrl)
        {
            if (!string.IsNullOrEmpty(externalLeaveUrl))
            {
                // ButtonText is passed along with the URL. A false result leads to the same
                // general error toast as a missing URL.
                var success = await BrowserUtils.OpenAsync(externalLeaveUrl, ButtonText);
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(GetExternalUrlSuccessAsync));
                }
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(GetExternalUrlSuccessAsync));
            }
        }

        private async Task GetExternalUrlFailureAsync(Services.ServiceStatus serviceStatus)
        {
            // The error handling runs on the main thread, and the name of the failed lookup method
            // is passed with the status.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(ExternalNavigationUtils.GetExternalUrlAsync));
            });
        }
    }
}
