using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Vacancies;
using MeltaVo.Core.Services;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.Styles.Modals;
using System;
using System.Drawing;
using System.Threading.Tasks;
using AnalyticsEvents = MeltaVo.Core.Code.Home.AnalyticsEvents;
using Messages = MeltaVo.Core.Messages.Messages;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.Code.AppUpdateAvailable;

/// <summary>
/// Used to show a modal that informs about a new version of the app is available.
/// </summary>
[Modal]
public class AppUpdateAvailableModalViewModel : BaseViewModel<AppUpdateAvailableNavigationParameter>
{
    private readonly IVersionService _versionService;
    private readonly IEnvironmentService _environmentService;

    private string _titleText;
    private string _bodyText;
    /// <summary>
    /// Starts true, so the cancel button stays hidden, the forced case, unless Prepare says
    /// otherwise.
    /// </summary>
    private bool _hideCancelButton = true;

    /// <summary>
    /// Returns a static reference to Analytics Component Name.
    /// </summary>
    public static string AnalyticsComponentName => ScreenAnalytics.AppUpdateAvailable;

    /// <summary>
    /// Text used as a Page Background Color.
    /// </summary>
    public Color PageBackgroundColor => ModalStyles.ModalStyle.BackgroundColor;

    /// <summary>
    /// The padding for the top of the page.
    /// </summary>
    public float PaddingTop => 50;

    /// <summary>
    /// The padding for the right side of the page.
    /// </summary>
    public float PaddingRight => 20;

    /// <summary>
    /// The padding for the bottom of the page.
    /// </summary>
    public float PaddingBottom => 50;

    /// <summary>
    /// The padding for the left side of the page.
    /// </summary>
    public float PaddingLeft => 20;

    /// <summary>
    /// Image used as a Page Background Image Resource.
    /// </summary>
    public string ImageResourceBackground => "app_update";

    /// <summary>
    /// The title for the modal.
    /// </summary>
    public string TitleText
    {
        get => _titleText;
        set => SetProperty(ref _titleText, value);
    }

    /// <summary>
    /// The body for the modal.
    /// </summary>
    public string BodyText
    {
        get => _bodyText;
        set => SetProperty(ref _bodyText, value);
    }

    /// <summary>
    /// Text for the <code>Download Now</code> button.
    /// </summary>
    public string PositiveButtonText => TextService.Format(Messages.Messages.appupdateavailable_proceed_button_action,
        TextType.Action);
    /// <summary>
    /// Text for the <code>Not now</code> button.
    /// </summary>
    public string NegativeButtonText => TextService.Format(
        Messages.Messages.appupdateavailable_dismiss_button_action,
        TextType.Action);
    /// <summary>
    /// Determines whether to show or hide the <code>Not now</code> button. 
    /// </summary>
    public bool HideCancelButton
    {
        get => _hideCancelButton;
        set => SetProperty(ref _hideCancelButton, value);
    }
    /// <summary>
    /// An overridable getter to determine whether to show the curve. 
    /// </summary>
    public bool HasCurve => new OpcoOverrideBool(false, true, false);

    /// <summary>
    /// A event command to handle event logic for the negative button action.
    /// </summary>
    public IMvxAsyncCommand NegativeButtonClickCommand => new MvxAsyncCommand(ExecuteNegativeButtonClickCommandAsync);

    /// <summary>
    /// A event command to handle event logic for the positive button action.
    /// </summary>
    public IMvxAsyncCommand PositiveButtonClickCommand => new MvxAsyncCommand(ExecutePositiveButtonClickCommandAsync);

    /// <summary>
    /// A event command to handle event logic for the close action.
    /// </summary>
    public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommand);

    /// <summary>
    /// Constructor:
    /// Initializes an instance of the <see cref="AppUpdateAvailableModalViewModel"/> class.
    /// </summary>
    /// <param name="versionService">A version service.</param>
    /// <param name="environmentService">An environment service.</param>
    public AppUpdateAvailableModalViewModel(
        IVersionService versionService,
        IEnvironmentService environmentService)
    {
        _versionService = versionService;
        _environmentService = environmentService;
    }

    /// <summary>
    /// Method that prepares the AppUpdatedAvailableModal.
    /// </summary>
    /// <param name="parameter">A parameter indicating whether the update is required.</param>
    public override void Prepare(AppUpdateAvailableNavigationParameter parameter)
    {
        // A missing parameter counts as a forced update. The parameter's own ForceUpdate also
        // defaults to true, so only an explicit false shows the cancel button.
        HideCancelButton = parameter == null || parameter.ForceUpdate;
    }

    /// <summary>
    /// Method to return the Analytics Component Name.
    /// </summary>
    /// <returns>Returns the Analytics Component Name.</returns>
    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    /// <summary>
    /// Method that Initialises the ViewModel.
    /// </summary>
    /// <returns>Returns a <see cref="Task"/> that the Method complete.</returns>
    public override async Task Initialize()
    {
        await base.Initialize();

        // Prepare runs before Initialize, so the forced or optional texts follow HideCancelButton.
        if (HideCancelButton)
        {
            TitleText = TextService.Format(Messages.Messages.appupdateavailable_required_title_message_title,
                TextType.Title);
            BodyText = TextService.Format(Messages.Messages.appupdateavailable_required_description_message_body,
                TextType.Body);
        }
        else
        {
            TitleText = TextService.Format(Messages.Messages.appupdateavailable_title_message_title,
                TextType.Title);
            BodyText = TextService.Format(Messages.Messages.appupdateavailable_description_message_body,
                TextType.Body);
        }
    }

    /// <summary>
    /// Save the state to the bundle.
    /// </summary>
    /// <param name="bundle">The bundle.</param>
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        // HideCancelButton is saved so a rebuilt modal keeps its forced state. Without it, a
        // restored view model would fall back to the default of true.
        SaveStateToBundle(bundle, nameof(HideCancelButton), HideCancelButton);
    }

    /// <summary>
    /// Reload the state from the bundle.
    /// </summary>
    /// <param name="state">The state.</param>
    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);
        // The current value is passed as the fallback, used when the bundle has no saved entry.
        HideCancelButton = ReloadFromBundle(state, nameof(HideCancelButton), HideCancelButton);
    }

    private async Task ExecutePositiveButtonClickCommandAsync()
    {
        SendAnalytics(AnalyticsEvents.event_download_new_version_success);

        // With no store URL the modal stays open and shows an error, so the user is not left
        // without the prompt.
        var storeUrl = _environmentService.StoreURL;
        if (string.IsNullOrEmpty(storeUrl))
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecutePositiveButtonClickCommandAsync));
            return;
        }

        // The modal closes before the browser opens, so a failed open shows its toast after the
        // modal is gone.
        await NavigationService.Close(this);

        // The button text is passed along with the URL to the browser helper.
        var success = await BrowserUtils.OpenAsync(url: storeUrl, PositiveButtonText);
        if (!success)
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecutePositiveButtonClickCommandAsync));
        }
    }

    private async Task ExecuteNegativeButtonClickCommandAsync()
    {
        SendAnalytics(AnalyticsEvents.event_cancel_new_version_download);

        // Only the Not now button records postponement. Closing through ClosePageCommand sends the
        // same analytics event but does not record it.
        await _versionService.UserWantToWaitWithUpdate();
        await NavigationService.Close(this);
    }

    private async Task ExecuteClosePageCommand()
    {
        SendAnalytics(AnalyticsEvents.event_cancel_new_version_download);

        await NavigationService.Close(this);
    }
}
