/*
 * Activates the Go subscription when the modal initialises and, once that call succeeds, turns the
 * modal into a confirmation with a button for finding jobs. Initialize sets the image and the
 * close button text, shows the blocking loader, and hands the registration service one callback
 * for success and one for failure. Both callbacks clear the loader. The Next command sends a tap
 * analytics event and then navigates to the Go tab bar, opened on the job overview tab.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;

public class SettingsGoActivatedModalViewModel : SettingsGoBaseSubModalViewModel
{
    private readonly IGoRegistrationService _goRegistrationService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

    /// <summary>
    /// Public and static, so the analytics screen name can be read without an instance.
    /// </summary>
    public static string AnalyticsComponentName = ScreenAnalytics.GoActivateConfirmation;

    public override string GetAnalyticsComponentName()
    {
        return AnalyticsComponentName;
    }

    public SettingsGoActivatedModalViewModel(IGoRegistrationService goRegistrationService, IServiceErrorHandlingService serviceErrorHandlingService)
    {
        _goRegistrationService = goRegistrationService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    protected override async Task ExecuteNextCommand()
    {
        // The link title and link screen parameters record which button was tapped and which
        // screen it leads to.
        SendAnalytics(AnalyticsEvents.event_tap_find_go_jobs, new Dictionary<string, object>
        {
            { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_link_title, Messages.Messages.settingsgo_activation_popup_button_findjobs_action },
            { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_link_screen, GoJobOverviewSubViewModel.AnalyticsComponentName }
        });

        ShowBlockingLoader = false;

        // The navigation parameter's Type picks the tab that the tab bar shows first.
        await NavigationService.Navigate<GoTabBarSubViewModel, GoTabsNavigationParameter>(
            new GoTabsNavigationParameter { Type = typeof(GoJobOverviewSubViewModel) });
    }

    public override async Task Initialize()
    {
        ImageResource = "go_image";
        ButtonTwoText = TextService.Format(Messages.Messages.settingsgo_activation_popup_button_close_action, TextType.Action);

        // The loader stays up until one of the two callbacks below runs. The title, body and first
        // button text are filled only on success, so a failed activation leaves them unset.
        ShowBlockingLoader = true;
        await _goRegistrationService.ActivateUser(
            async () =>
            {
                SendAnalytics(AnalyticsEvents.event_activate_go_subscription);
                ShowBlockingLoader = false;

                ContentTitleText = TextService.Format(Messages.Messages.settingsgo_activation_popup_title, TextType.Title);
                ContentBodyText = TextService.Format(Messages.Messages.settingsgo_activation_popup_body_body, TextType.Body);
                ButtonOneText = TextService.Format(Messages.Messages.settingsgo_activation_popup_button_findjobs_action, TextType.Action);

                await Task.CompletedTask;
            },
            async status =>
            {
                ShowBlockingLoader = false;
                await _serviceErrorHandlingService.HandleErrorServiceResponse(status, "ActivateUser");
            });

        // The base initialisation runs only after the awaited ActivateUser call returns.
        await base.Initialize();
    }
}
