/*
 * Drives a modal that, once the Go feature has been switched off, offers to switch it back on.
 * Initialize fills in the image and the four texts from message keys, then hands over to the base
 * class. The activate command shows a blocking loader and passes two callbacks to the registration
 * service. On success the loader is cleared and the next step is published. On failure the loader
 * is cleared and the returned status goes to the shared error handler.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate
{
    public class SettingsGoDeactivatedModalViewModel : SettingsGoBaseSubModalViewModel
    {
        public static string AnalyticsComponentName = ScreenAnalytics.GoDectivateConfirmation;
        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Each read of this property builds a new command that wraps the activation routine.
        /// </summary>
        public IMvxAsyncCommand ActivateGoClickedCommand => new MvxAsyncCommand(ExcuteActivateGoCommand);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public SettingsGoDeactivatedModalViewModel(IGoRegistrationService goRegistrationService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _goRegistrationService = goRegistrationService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override Task Initialize()
        {
            ImageResource = "go_image";
            ContentTitleText = TextService.Format(Messages.Messages.settingsgo_deactivation_popup_pagetwo_title,
                TextType.Title);
            ContentBodyText = TextService.Format(Messages.Messages.settingsgo_deactivation_popup_pagetwo_body_body,
                TextType.Body);
            ButtonOneText = TextService.Format(
                Messages.Messages.settingsgo_deactivation_popup_pagetwo_button_close_action,
                TextType.Action);
            ButtonTwoText = TextService.Format(
                Messages.Messages.settingsgo_deactivation_popup_pagetwo_button_activate_action,
                TextType.Action);
            return base.Initialize();
        }

        private async Task ExcuteActivateGoCommand()
        {
            // The loader stays up until one of the two callbacks runs. Both callbacks clear it
            // before their own await, so it is hidden before the next step is published or the
            // error is shown.
            ShowBlockingLoader = true;
            await _goRegistrationService.ActivateUser(async () =>
                {
                    ShowBlockingLoader = false;
                    await PublishNextStep();
                },
                async serviceStatus =>
                {
                    ShowBlockingLoader = false;
                    // The name of the activation call is passed along with the status.
                    await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IGoRegistrationService.ActivateUser));
                });
        }
    }
}
