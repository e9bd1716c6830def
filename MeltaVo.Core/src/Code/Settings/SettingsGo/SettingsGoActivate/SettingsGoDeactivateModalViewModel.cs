/*
 * First page of the Go deactivation flow. Initialize fills in the inherited image, title, body and
 * button texts, and Next asks the registration service to deactivate the user. The blocking loader
 * is shown for the call and cleared in both the success and the error callback. On success the
 * page sends analytics and publishes the next step, which the main modal turns into a move to the
 * deactivated page.
 */
namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate
{
    using MeltaVo.Core.Code.Common;
    using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
    using MeltaVo.Core.Code.Common.Services.Text;
    using MeltaVo.Core.Code.Settings.SettingsGo.Common;
    using MeltaVo.Core.Code.Go.Common.GoService;
    using MeltaVo.Core.Messages;

    using System.Threading.Tasks;
    using AnalyticsEvents = MeltaVo.Core.Code.Settings.AnalyticsEvents;

    public class SettingsGoDeactivateModalViewModel
        : SettingsGoBaseSubModalViewModel
    {
        public static string AnalyticsComponentName = ScreenAnalytics.GoDeactivate;

        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public SettingsGoDeactivateModalViewModel(
            IGoRegistrationService goRegistrationService,
            IServiceErrorHandlingService serviceErrorHandlingService)
            : base()
        {
            _goRegistrationService = goRegistrationService;
            this._serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override Task Initialize()
        {
            ImageResource = "settings_go_steering_wheel";
            ContentTitleText = TextService.Format(Messages.settingsgo_deactivation_popup_pageone_title, TextType.Title);
            ContentBodyText = TextService.Format(Messages.settingsgo_deactivation_popup_pageone_body_body, TextType.Body);

            ButtonOneText = TextService.Format(Messages.settingsgo_deactivation_popup_pageone_button_deactivate_action, TextType.Action);
            ButtonTwoText = TextService.Format(Messages.settingsgo_deactivation_popup_pageone_button_notifications_action, TextType.Action);

            return base.Initialize();
        }

        protected override async Task ExecuteNextCommand()
        {
            ShowBlockingLoader = true;
            // The page does not advance here; that happens only inside the success callback.
            await _goRegistrationService.DeactivateUser(
                async () =>
                {
                    SendAnalytics(AnalyticsEvents.event_deactivate_go_subscription);

                    // Order: analytics, then hide the loader, then publish. The host moves to
                    // index 1 on this sender's next-step message.
                    ShowBlockingLoader = false;

                    await PublishNextStep();
                },
                async status =>
                {
                    ShowBlockingLoader = false;

                    // The handler receives the status with "DeactivateUser" as the operation name,
                    // and the page stays where it is.
                    await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_goRegistrationService.DeactivateUser));
                });
        }
    }
}
