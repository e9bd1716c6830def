/*
 * Publishes the screen title when the view appears. The button command wraps the external-URL
 * lookup in a bindable loader task. The success callback opens the URL in the browser and shows a
 * general error toast if the URL is null or empty or the browser does not open. The failure
 * callback passes the service status to the error-handling service on the main thread.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils.ExternalNavigation;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.IKBBMC
{
    /// <summary>
    /// Screen that explains the DORVIMEX leave option and opens its external leave page in the browser,
    /// showing a general error toast when that fails.
    /// </summary>
    public class IKBBMCViewModel : BaseViewModel
    {
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// The view can bind to this task to show loading state while the URL lookup runs.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        public static string AnalyticsComponentName = ScreenAnalytics.IkBbmc;
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private string _headerTitle => TextService.Format(Messages.Messages.ikbbmc_screentitle, TextType.Title);

        public string ImageResource => "DORVIMEX_yacht_logo";

        public string BodyText => TextService.Format(Messages.Messages.ikbbmc_explanation_body, TextType.Body);

        public string ButtonText => TextService.Format(Messages.Messages.ikbbmc_button_action, TextType.Action);

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// A new command instance is created on each read of this property.
        /// </summary>
        public IMvxAsyncCommand OpenBMCIKBExternalURLAsyncCommand => new MvxAsyncCommand(ExecuteOpenBMCIKBExternalURLCommandAsync);

        public IKBBMCViewModel(IServiceErrorHandlingService serviceErrorHandlingService, IMvxMessenger messenger)
        {
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _messenger = messenger;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }
        #region Commands
        private async Task ExecuteOpenBMCIKBExternalURLCommandAsync()
        {
            // The lookup is wrapped in MvxNotifyTask and assigned to LoaderTask before being
            // awaited, so bindings see the running task.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await ExternalNavigationUtils.GetExternalUrlAsync(
                    NavigationType.DORVIMEXLeave,
                    GetExternalUrlSuccessAsync,
                    GetExternalUrlFailureAsync);
            });
            await LoaderTask.Task;
        }

        /// <summary>
        /// A null or empty URL and a browser that fails to open both end in the same general error
        /// toast, tagged with this screen's analytics name.
        /// </summary>
        private async Task GetExternalUrlSuccessAsync(string IKBBMClUrl)
        {
            if (!string.IsNullOrEmpty(IKBBMClUrl))
            {
                // ButtonText is passed to the browser helper along with the URL.
                var success = await Code.Common.Utils.BrowserUtils.OpenAsync(IKBBMClUrl, ButtonText);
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
            // The error handling for the failed lookup is dispatched to the main thread before it
            // runs.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(ExternalNavigationUtils.GetExternalUrlAsync));
            });
        }

        #endregion
    }

}
