/*
 * Backs a tab in the onboarding flow where the user picks one income position from a list of texts
 * or declines to answer, then sends the choice to the onboarding service. Prepare builds a map
 * from display text to IncomePositionType, and TabAppeared loads the stored AdminSroi once through
 * callbacks that either keep the result or fall back to NoAnswer. Selecting an option sets
 * SelectedOption, whose setter writes the mapped enum value back into _adminSroi, so both stay in
 * step. Continue or No Answer runs the update through a loader task, and on success publishes a
 * next-step navigation message.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

using MeltaVo.Core.Messages;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;

public class PersonalInformationSROISubViewModel : BaseTabViewModel
{
    public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationSroi;

    public string ImageResourceWebsite => "basic_external";

    public string ImageResourceEmail => "contact_email";

    /// <summary>
    /// The body text is formatted with the company name as its only argument.
    /// </summary>
    public string ExplantationBody =>
        TextService.Format(Messages.Messages.onboarding_personalInformation_srio_certify_body, TextType.Body, new object[] { CompanyUtils.CompanyName });

    public string ButtonText =>
        TextService.Format(Messages.Messages.onboarding_personalInformation_srio_button_next_action, TextType.Action);

    public string Email =>
        TextService.Format(Messages.Messages.onboarding_personalInformation_srio_questionEmail_default, TextType.Default);

    public string UsesTitle =>
        TextService.Format(Messages.Messages.onboarding_personalInformation_srio_uses_link_body, TextType.Body);

    public string UsesClickableText =>
        TextService.Format(Messages.Messages.onboarding_personalInformation_srio_uses_link_action, TextType.Default);

    public string QuestionText =>
        TextService.Format(Messages.Messages.onboarding_personalInformation_srio_question_body, TextType.Body);

    public string SelectedOption
    {
        get => _selectedOption;
        set => SetProperty(ref _selectedOption, value, SetSelectedOptionInAdminSroi);
    }

    /// <summary>
    /// Starts true and becomes false once any option is selected; on a repeat appearance it is
    /// reset from whether the stored position is NoAnswer.
    /// </summary>
    public bool IsDisabled
    {
        get => _isDisabled;
        set => SetProperty(ref _isDisabled, value);
    }

    public MvxNotifyTask LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);
    }

    public Color NavigationTextColor
    {
        get => new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.BrandPrimary1, Color.Empty);
    }

    private readonly IOnboardingService _onboardingService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    private readonly IMvxMessenger _mvxMessenger;
    private readonly IEnvironmentService _environmentService;

    /// <summary>
    /// Maps each display text to its enum value, NoAnswer included, and is the lookup both for the
    /// setter write-back and for the reverse lookup in SetSelectedPosition.
    /// </summary>
    private Dictionary<string, IncomePositionType> _options = new();
    private AdminSroi? _adminSroi = null;
    private string? _selectedOption = null;
    private bool _isDisabled = true;
    private MvxNotifyTask? _loaderTask = null;
    public MvxObservableCollection<string> IncomeTypes { get; set; } = new MvxObservableCollection<string>();
    public string NoAnswer => MessageUtils.GetText(IncomePositionType.NoAnswer, TextService);

    /// <summary>
    /// Each read of these command properties builds a new command instance.
    /// </summary>
    public IMvxAsyncCommand ButtonContinueClickedCommand =>
        new MvxAsyncCommand(() =>
            {
                // The work starts at once, and the returned task is the wrapper's, so the command
                // finishes when the wrapped work does.
                CreateLoaderTask(ExecuteButtonContinueClickedCommandAsync());
                return LoaderTask.Task;
            }
        );

    public IMvxAsyncCommand NoAnswerClickedCommand =>
        new MvxAsyncCommand(() =>
            {
                CreateLoaderTask(ExecuteButtonNoAnswerClickedCommandAsync());
                return LoaderTask.Task;
            }
        );

    public IMvxAsyncCommand EmailCommand => new MvxAsyncCommand(ComposeEmailAsync);

    public IMvxAsyncCommand<object> OptionSelectedCommand => new MvxAsyncCommand<object>(OnOptionSelected);

    public IMvxAsyncCommand OpenPrivancyCommand => new MvxAsyncCommand(OpenPrivacyAsync);

    public PersonalInformationSROISubViewModel(
        IOnboardingService onboardingService,
        IServiceErrorHandlingService serviceErrorHandlingService,
        IMvxMessenger messenger,
        IEnvironmentService environmentService)
    {
        _onboardingService = onboardingService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
        _mvxMessenger = messenger;
        _environmentService = environmentService;
    }

    /// <summary>
    /// The service is asked only while no AdminSroi is held; later appearances reuse the loaded
    /// object and only recompute IsDisabled.
    /// </summary>
    public override async void TabAppeared()
    {
        base.TabAppeared();

        if (_adminSroi == null)
        {
            CreateLoaderTask(
                _onboardingService.GetAdminSroiAsync(
                    OnGetAdminSROISucces,
                    status => OnAdminSROIFailure(status)));

            await LoaderTask.Task;
        }
        else
        {
            IsDisabled = IncomePositionType.NoAnswer == _adminSroi.IncomePosition;
        }
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        // These keys come from nameof and must match the ones read in ReloadFromBundle.
        SaveStateToBundle(bundle, nameof(IsDisabled), IsDisabled);
        SaveStateToBundle(bundle, nameof(_adminSroi), _adminSroi);
        SaveStateToBundle(bundle, nameof(SelectedOption), SelectedOption);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        // The options are filled first (a reload runs before Prepare), so the SelectedOption
        // setter's write-back finds the restored option instead of writing the enum default.
        PopulateIncomeTypes();

        // _adminSroi is restored before SelectedOption, so the setter writes the restored option's
        // enum value into the restored object.
        _adminSroi = ReloadFromBundle(state, nameof(_adminSroi), _adminSroi);
        SelectedOption = ReloadFromBundle(state, nameof(SelectedOption), SelectedOption);
        IsDisabled = ReloadFromBundle(state, nameof(IsDisabled), IsDisabled);
    }

    public override void Prepare()
    {
        base.Prepare();
        PopulateIncomeTypes();
    }

    private Task OnGetAdminSROISucces(AdminSroi? adminSroi)
    {
        if (adminSroi == null)
        {
            SetDefaultIfNeededSROI();
        }
        else
        {
            _adminSroi = adminSroi;
        }

        // Either branch leaves _adminSroi non-null: a null result with nothing loaded gets a
        // NoAnswer default, which then selects the NoAnswer text.
        SetSelectedPosition(_adminSroi!.IncomePosition);

        return Task.CompletedTask;
    }

    private void PopulateIncomeTypes()
    {
        // A state reload runs before Prepare and has then filled the options already.
        if (_options.Count > 0)
        {
            return;
        }

        // NoAnswer is mapped but left out of IncomeTypes, so the visible list holds only real
        // positions and NoAnswer is reached through its own command.
        _options[NoAnswer] = IncomePositionType.NoAnswer;
        var incomeTypes = new List<string>();
        foreach (IncomePositionType incomeType in System.Enum.GetValues<IncomePositionType>())
        {
            var text = MessageUtils.GetText(incomeType, TextService);
            if (incomeType != IncomePositionType.NoAnswer)
            {
                // Add throws if two enum values resolve to the same text. Calling this again on a
                // filled _options would also throw at the first non-NoAnswer text, which is why
                // this method returns early when _options is filled.
                _options.Add(text, incomeType);
                incomeTypes.Add(text);
            }
        }

        // The bound collection is replaced in one call with the texts in enum order, NoAnswer
        // excluded.
        IncomeTypes.ReplaceWith(incomeTypes);
    }

    /// <summary>
    /// Runs after SelectedOption changes and turns the text back into an enum value for the held
    /// AdminSroi; with nothing loaded yet it changes nothing.
    /// </summary>
    private void SetSelectedOptionInAdminSroi()
    {
        IncomePositionType incomePosotion = IncomePositionType.NoAnswer;
        _options.TryGetValue(SelectedOption, out incomePosotion);
        if (_adminSroi != null)
        {
            _adminSroi.IncomePosition = incomePosotion;
        }
    }

    private async Task OnAdminSROIFailure(ServiceStatus serviceStatus)
    {
        // Defaulting first gives Continue an AdminSroi to send even when loading or updating
        // failed.
        SetDefaultIfNeededSROI();

        // Error handling is run on the main thread.
        await InvokeOnMainThreadAsync(async () =>
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.UpdateAdminSroi));
        });
    }

    /// <summary>
    /// Nothing is sent until an AdminSroi has been loaded or defaulted.
    /// </summary>
    private async Task ExecuteButtonContinueClickedCommandAsync()
    {
        if (_adminSroi != null)
        {
            await ContinueAsync();
        }
    }

    private void SetDefaultIfNeededSROI()
    {
        if (_adminSroi == null)
        {
            _adminSroi = new AdminSroi() { IncomePosition = IncomePositionType.NoAnswer };
            SetSelectedPosition(_adminSroi.IncomePosition);
        }
    }

    private void SetSelectedPosition(IncomePositionType income)
    {
        // Reverse lookup from enum value to text; SingleOrDefault needs at most one text per
        // value, and with no match the key of the default pair is null.
        SelectedOption = _options.Where(s => s.Value == income).SingleOrDefault().Key;
    }

    /// <summary>
    /// The position is forced to NoAnswer and the selection moved to match; the update is then sent
    /// even if no AdminSroi is held.
    /// </summary>
    private async Task ExecuteButtonNoAnswerClickedCommandAsync()
    {
        if (_adminSroi != null)
        {
            _adminSroi.IncomePosition = IncomePositionType.NoAnswer;
            SetSelectedPosition(IncomePositionType.NoAnswer);
        }

        await ContinueAsync();
    }

    private async Task ContinueAsync()
    {
        // On success the step is reported to analytics with the position's enum name and the tab
        // host is told to move to the next step; on failure the same handler as loading is used.
        await _onboardingService.UpdateAdminSroi(
            _adminSroi,
            () =>
            {
                AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "4.6", AnalyticsEvents.value_step_flow_name_personal_information, _adminSroi?.IncomePosition.ToString());
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
                return Task.CompletedTask;
            },
            status => OnAdminSROIFailure(status));
    }

    private void CreateLoaderTask(Task asyncTask)
    {
        // Wraps an already running task so the view can bind to its progress through LoaderTask.
        LoaderTask = MvxNotifyTask.Create(async () => { await asyncTask; });
    }

    private async Task ComposeEmailAsync()
    {
        // The recipient is the Email text, formatted from the message resource.
        EmailMessage email = new()
        {
            To = new List<string> { Email }
        };

        string headerTitle = TextService.Format(Messages.Messages.onboarding_personalinformation_banknumber_header_title, TextType.Title);

        // A general error toast is shown when the helper reports that composing the mail did not
        // succeed.
        if (!await PhoneUtils.ComposeEmailAsync(email, nameof(ComposeEmailAsync)))
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ComposeEmailAsync));
        }
    }

    private Task OpenPrivacyAsync()
    {
        string headerTitle = TextService.Format(Messages.Messages.onboarding_personalinformation_banknumber_header_title, TextType.Title);

        // The privacy URL comes from the environment service, and UsesClickableText is passed
        // along with it.
        return MeltaVo.Core.Code.Common.Utils.BrowserUtils.OpenAsync(_environmentService.PrivacyStatementUrl, UsesClickableText, BrowserLaunchMode.SystemPreferred);
    }

    private Task OnOptionSelected(object value)
    {
        // Any selection enables the continue button, whatever value arrives.
        IsDisabled = false;

        if (value is string text)
        {
            SelectedOption = text;
        }
        else
        {
            // Non-string values are turned into text by interpolation, so a null value becomes an
            // empty string, which matches no option.
            SelectedOption = $"{value}";
        }

        return Task.CompletedTask;
    }
}
