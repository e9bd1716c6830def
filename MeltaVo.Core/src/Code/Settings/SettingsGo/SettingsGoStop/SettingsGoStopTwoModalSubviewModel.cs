/*
 * Second page of the Go quit flow, whose wording depends on the reason chosen on page one. The
 * reason is read from temporary storage under StorageKeyChosenQuitReason when the view appears, in
 * TabAppeared on Android and in ViewAppearing on iOS, or it is restored from the state bundle.
 * Every assignment to GoStopProvidedReason runs SetContent again. Reason 0 offers the choice
 * between quitting and opening notification settings; any other reason asks the registration
 * service for the current status and offers quitting or switching to the deactivation flow. The
 * quit button sends the reason to the registration service and, on success, publishes the next
 * step.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;

public class SettingsGoStopTwoModalSubviewModel : SettingsGoBaseSubModalViewModel
{
    private readonly ITemporaryDataService _temporaryDataService;
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IGoRegistrationService _goRegistrationService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

    /// <summary>
    /// Null until it is loaded from storage or from the bundle, and SetContent does nothing while
    /// it is null.
    /// </summary>
    private GoStopProvidedReason? _goStopProvidedReason;
    /// <summary>
    /// Set by SetContent to the second button's action, which differs by reason.
    /// </summary>
    private IMvxAsyncCommand? _secondOptionClickedCommand;

    private string? _textTitle;
    private string? _textBody;
    private string? _textFirstButton;
    private string? _textSecondButton;
    /// <summary>
    /// Backs ShowSecondButton, where true means the second button is visible.
    /// </summary>
    private bool _isSecondButtonHidden;

    public GoStopProvidedReason? GoStopProvidedReason
    {
        get => _goStopProvidedReason;
        set
        {
            _goStopProvidedReason = value;
            RaisePropertyChanged(() => GoStopProvidedReason);

            // Refreshing the content in the setter means a bundle reload redraws the page as soon
            // as the reason is restored.
            SetContent();
        }
    }

    private string StopAndNotificationTitleText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_notification_title, TextType.Title);

    private string StopAndNotificationBodyText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_notification_body, TextType.Body);

    private string StopAndNotificationQuitButtonText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_notification_button_quit_action, TextType.Action);

    private string StopAndNotificationsButtonText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_notification_button_notifications_action, TextType.Action);

    private string StopAndDeactivationTitleText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_deactivation_title, TextType.Title);

    private string StopAndDeactivationBodyText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_body, TextType.Body);

    private string StopAndDeactivationBodyTextAlreadyDeactivated =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_already_deactivated_body, TextType.Body);

    private string StopAndDeactivationQuitButtonText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_deactivation_button_quit_action, TextType.Action);

    private string StopAndDeactivationButtonText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pagetwo_deactivation_button_deactivate_action, TextType.Action);

    /// <summary>
    /// A new command is created on each read.
    /// </summary>
    public IMvxAsyncCommand QuitGoCommand =>
        new MvxAsyncCommand(ExecuteQuitGoCommand);

    public IMvxAsyncCommand? SecondOptionClickedCommand
    {
        get => _secondOptionClickedCommand;
        private set
        {
            _secondOptionClickedCommand = value;
            RaisePropertyChanged(() => SecondOptionClickedCommand);
        }
    }

    public string? TextTitle
    {
        get => _textTitle;
        set
        {
            _textTitle = value;
            RaisePropertyChanged(() => TextTitle);
        }
    }

    public string? TextBody
    {
        get => _textBody;
        set
        {
            _textBody = value;
            RaisePropertyChanged(() => TextBody);
        }
    }

    public string? TextFirstButton
    {
        get => _textFirstButton;
        set
        {
            _textFirstButton = value;
            RaisePropertyChanged(() => TextFirstButton);
        }
    }

    public string? TextSecondButton
    {
        get => _textSecondButton;
        set
        {
            _textSecondButton = value;
            RaisePropertyChanged(() => TextSecondButton);
        }
    }

    public bool ShowSecondButton
    {
        get => _isSecondButtonHidden;
        set
        {
            _isSecondButtonHidden = value;
            RaisePropertyChanged(() => ShowSecondButton);
        }
    }

    public SettingsGoStopTwoModalSubviewModel(
        ITemporaryDataService temporaryDataService,
        IDeviceInfoService deviceInfoService,
        IGoRegistrationService goRegistrationService,
        IServiceErrorHandlingService serviceErrorHandlingService)
    {
        _temporaryDataService = temporaryDataService;
        _deviceInfoService = deviceInfoService;
        _goRegistrationService = goRegistrationService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    public override string GetAnalyticsComponentName()
    {
        return SettingsGoStopModalViewModel.AnalyticsComponentName;
    }

    public override void TabAppeared()
    {
       base.TabAppeared();

        // Android loads the reason here and iOS loads it in ViewAppearing, so on each platform
        // only one of the two hooks triggers the load.
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            ThreadHelper.InvokeOnMainThread(async () =>
            {
                await GetGoQuitProvidedReason();
            });
        }
    }

    public override void ViewAppearing()
    {
        base.ViewAppearing();

        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
        {
            ThreadHelper.InvokeOnMainThread(async () =>
            {
                await GetGoQuitProvidedReason();
            });
        }
    }

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        // The whole reason object is saved, so a reload can rebuild the content without reading
        // storage again.
        SaveStateToBundle(bundle, nameof(GoStopProvidedReason), GoStopProvidedReason);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        GoStopProvidedReason = ReloadFromBundle(state, nameof(GoStopProvidedReason), GoStopProvidedReason);
    }

    private async Task GetGoQuitProvidedReason()
    {
        // An existing reason, such as one restored from the bundle, is not replaced by the stored
        // one.
        if (GoStopProvidedReason != null)
        {
            return;
        }

        GoStopProvidedReason = await _temporaryDataService.LoadSelection<GoStopProvidedReason>("StorageKeyChosenQuitReason");
    }

    private void SetContent()
    {
        if (GoStopProvidedReason == null)
            return;

        // Index 0 is the first reason on page one, the notifications one. It keeps the second
        // button visible and binds it to the notification settings command.
        if (GoStopProvidedReason.ReasonIndex == 0)
        {
            ImageResource = "settings_go_steering_wheel";
            TextTitle = StopAndNotificationTitleText;
            TextBody = StopAndNotificationBodyText;
            TextFirstButton = StopAndNotificationQuitButtonText;
            TextSecondButton = StopAndNotificationsButtonText;
            ShowSecondButton = true;
            SecondOptionClickedCommand = OpenNotificationSettingsClickedCommand;
        }
        else
        {
            // The status request is awaited inside a main-thread callback, so SetContent returns
            // before these values are set.
            ThreadHelper.InvokeOnMainThread(async () =>
            {
                var registrationStatus = await _goRegistrationService.GetRegistrationStatusAsync();
                var isDeactivatedStatus = registrationStatus.Status == RegistrationStatusEnum.Deactivated;

                ImageResource = "settings_go_stop";
                TextTitle = StopAndDeactivationTitleText;
                // When the user is already deactivated, the body says so and the deactivate button
                // is hidden. Otherwise the standard body is shown along with the button.
                TextBody = isDeactivatedStatus ? StopAndDeactivationBodyTextAlreadyDeactivated : StopAndDeactivationBodyText;
                TextFirstButton = StopAndDeactivationQuitButtonText;
                TextSecondButton = StopAndDeactivationButtonText;
                ShowSecondButton = !isDeactivatedStatus;
                SecondOptionClickedCommand = new MvxAsyncCommand(NavigateToDeactivationFlow);
            });
        }
    }

    private async Task ExecuteQuitGoCommand()
    {
        // The loader is cleared in both the success callback and the failure callback.
        ShowBlockingLoader = true;

        // GetReason is called on the stored choice, and its result is passed to QuitUser as the
        // quit reason.
        await _goRegistrationService.QuitUser(GoStopProvidedReason.GetReason(),
            async () =>
            {
                SendAnalytics(AnalyticsEvents.event_quit_go_subscription);
                ShowBlockingLoader = false;
                // Only a successful quit moves on to the next page. A failure goes to the shared
                // error handler together with the operation name.
                await PublishNextStep();
            },
            async status =>
            {
                ShowBlockingLoader = false;
                await _serviceErrorHandlingService.HandleErrorServiceResponse(status, "QuitUser");
            });
    }

    private async Task NavigateToDeactivationFlow()
    {
        // Closes the parent modal first and, after a 500 ms pause, opens the main Go settings
        // modal in its deactivation flow.
        await PublishCloseParent(false);
        await Task.Delay(500);
        await NavigationService.Navigate<SettingsGoMainModalViewModel, GoSettingsPopupFlowType>(
            GoSettingsPopupFlowType.DeActivation);
    }
}
