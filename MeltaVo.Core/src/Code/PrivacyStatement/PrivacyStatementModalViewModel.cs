/*
 * Backs a modal that tells the user the privacy statement has changed, exposing fixed layout
 * values, localized texts and two commands. The accept command runs the account service's accept
 * call inside a notify task, and the callbacks decide the outcome. On success an analytics event
 * is sent and the modal closes; on failure the status goes to the shared error handler. The link
 * command sends an analytics event and opens the privacy statement URL from the environment
 * service, showing a general error toast when it cannot.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using static MeltaVo.Core.Messages.Messages;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Home;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.Styles.Modals;
using MvvmCross.ViewModels;
using Microsoft.Maui.ApplicationModel;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using AnalyticsEvents = MeltaVo.Core.Code.Home.AnalyticsEvents;

namespace MeltaVo.Core.Code.PrivacyStatement
{
    [Modal]
    public class PrivacyStatementModalViewModel : BaseViewModel
    {
        private readonly IEnvironmentService _environmentService;
        private readonly IAccountService _accountService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        
        /// <summary>
        /// Static and assignable; GetAnalyticsComponentName and both error toasts read it, so all
        /// three report under the same screen name.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.PrivacyStatement;

        public Color PageBackgroundColor => ModalStyles.ModalStyle.BackgroundColor;
        public float PaddingTop => 50f;
        public float PaddingRight => 20f;
        public float PaddingBottom => 50f;
        public float PaddingLeft => 20f;
        public string ImageResourceBackground => "privacy_statement_changed";
        public string TitleText => TextService.Format(privacystatementchanged_title_message_title, TextType.Title);
        public string BodyText => TextService.Format(privacystatementchanged_description_message_body, TextType.Body);
        public string ClickableText => TextService.Format(privacystatementchanged_descriptionlink_message_default, TextType.Default);
        public string PositiveButtonText => TextService.Format(privacystatementchanged_accept_button_message_action, TextType.Action);

        public bool HasCurve => (bool)new OpcoOverrideBool(false, true, false);

        /// <summary>
        /// Each read builds a new command around the private handler, so no command state is kept
        /// between reads.
        /// </summary>
        public IMvxAsyncCommand PrivacyStatementClickCommand => new MvxAsyncCommand(ExecutePrivacyStatementClickCommandAsync);
        public IMvxAsyncCommand PositiveButtonClickCommand => new MvxAsyncCommand(ExecutePositiveButtonClickCommandAsync);

        private MvxNotifyTask _acceptPrivacyStatementTask;
        /// <summary>
        /// Holds the most recent accept call so the view can bind to its running or faulted state;
        /// SetProperty raises the change notification.
        /// </summary>
        public MvxNotifyTask AcceptPrivacyStatementTask
        {
            get => _acceptPrivacyStatementTask;
            private set => SetProperty(ref _acceptPrivacyStatementTask, value);
        }

        public PrivacyStatementModalViewModel(IEnvironmentService environmentService, IAccountService accountService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _environmentService = environmentService;
            _accountService = accountService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        #region Command Logic

        /// <summary>
        /// Returns at once: the account call runs inside MvxNotifyTask, which records a thrown
        /// exception on the task instead of passing it to the command. The outcome arrives only
        /// through the two callbacks below.
        /// </summary>
        private Task ExecutePositiveButtonClickCommandAsync()
        {
            AcceptPrivacyStatementTask = MvxNotifyTask.Create(_accountService.AcceptPrivacyStatementAsync(OnAcceptPrivacyStatementSuccess, OnAcceptPrivacyStatementFailure));
            return Task.CompletedTask;
        }

        async Task OnAcceptPrivacyStatementSuccess()
        {
            // Analytics goes out before closing, so the event is recorded for every successful
            // accept; on failure nothing closes and the modal stays up.
            SendAnalytics(AnalyticsEvents.event_approve_new_privacy_statement);
            await NavigationService.Close(this);
        }

        async Task OnAcceptPrivacyStatementFailure(ServiceStatus serviceStatus)
        {
            // The method name is passed as the context string so the handler can tell which call
            // failed.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IAccountService.AcceptPrivacyStatementAsync));
        }

        private async Task ExecutePrivacyStatementClickCommandAsync()
        {
            // Sent before the URL check, so a tap is counted even when no page opens.
            SendAnalytics(AnalyticsEvents.event_open_new_privacy_statement);
            var url = _environmentService.PrivacyStatementUrl;
            // A null or empty URL and a browser open that reports false both end in the same
            // general error toast.
            if (!string.IsNullOrEmpty(url))
            {
                var success = await BrowserUtils.OpenAsync(url, ClickableText);
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
                }
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
        }

        #endregion
    }
}
