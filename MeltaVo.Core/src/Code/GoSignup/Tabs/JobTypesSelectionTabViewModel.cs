/*
 * Drives the job-type selection step of the Go signup tabs. It shows a bindable list of job
 * options, keeps the shared Next button enabled only while at least one option is selected, and on
 * Next sends the selections to the registration service to check availability. The list is filled
 * from GoSignupTabBarViewModel.CurrentFormData when it is empty on tab appearance, and copied back
 * into it before the service call. On success the shared form data is replaced with the returned
 * data, and the next tab is chosen from which selected options are available. Next presses are
 * heard only while the view is shown.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Services;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;

namespace MeltaVo.Core.Code.GoSignup.Tabs;

public class JobTypesSelectionTabViewModel : BaseTabViewModel
{
    public static string AnalyticsComponentName => ScreenAnalytics.JobTypesSelectionTabGoRegistration;
    public string TitleText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_profileSelection_title, TextType.Title);
    public string BodyText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_profileSelection_body, TextType.Body);
        
    private MvxNotifyTask _loaderTask;
    public MvxNotifyTask LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);
    }

    /// <summary>
    /// A new command is created on each read. A tap only re-evaluates Next, which reads each item's
    /// Selected flag.
    /// </summary>
    public IMvxAsyncCommand ItemSelectedCommand => MvxUtils.CreateAsyncCommand(UpdateNextButtonDisabledState);
    /// <summary>
    /// Get-only, so the collection's contents can change but the instance never does.
    /// </summary>
    public MvxObservableCollection<GoJobOption> JobOptions { get;} = new();

    private readonly IMvxMessenger _mvxMessenger;
    private readonly IGoRegistrationService _goRegistrationService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

    /// <summary>
    /// Non-null only while subscribed; holding the token keeps the weakly held messenger
    /// subscription alive.
    /// </summary>
    private MvxSubscriptionToken _tokenNextButtonClicked;

    public JobTypesSelectionTabViewModel(
        IMvxMessenger mvxMessenger,
        IGoRegistrationService goRegistrationService,
        IServiceErrorHandlingService serviceErrorHandlingService
    )
    {
        _mvxMessenger = mvxMessenger;
        _goRegistrationService = goRegistrationService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    protected override void SaveStateToBundle(MvvmCross.ViewModels.IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        SaveStateToBundle(bundle, nameof(JobOptions), JobOptions);
    }

    protected override void ReloadFromBundle(MvvmCross.ViewModels.IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        ReloadFromBundle(state, nameof(JobOptions), JobOptions);
    }

    public override void TabAppeared()
    {
        base.TabAppeared();
        // Filling the list first means the button's first evaluation already sees the shared
        // options.
        UpdateLocalData();
        UpdateNextButtonDisabledState();
    }

    public override async void ViewAppeared()
    {
        base.ViewAppeared();
        await SubscribeToTabBarMessages();
    }

    public override void ViewDisappeared()
    {
        UnsubscribeFromTabBarMessages();

        base.ViewDisappeared();
    }

    private Task SubscribeToTabBarMessages()
    {
        if (_tokenNextButtonClicked == null)
        {
            _tokenNextButtonClicked =
                _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);
        }

        return Task.CompletedTask;
    }

    private Task UnsubscribeFromTabBarMessages()
    {
        if (_tokenNextButtonClicked != null)
        {
            _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
            _tokenNextButtonClicked = null;
        }

        return Task.CompletedTask;
    }

    private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
    {
        // Next presses are broadcast to every tab, so this tab acts only on messages aimed at its
        // own runtime type.
        if (message.ForTabType != GetType())
        {
            return;
        }

        LoaderTask = MvxNotifyTask.Create(async () =>
        {
            if (IsValidInput())
            {
                // ToList gives the form data its own list, but the GoJobOption items in it are the
                // same objects this tab edits.
                GoSignupTabBarViewModel.CurrentFormData.JobOptions = JobOptions.ToList();
                // The whole form data is sent, not just the job options.
                await _goRegistrationService.ValidateAvailability(GoSignupTabBarViewModel.CurrentFormData,
                    OnValidateAvailabilitySuccess, OnValidateAvailabilityError);
            }
        });
    }

    private void UpdateLocalData()
    {
        // JobOptions is never null, so this returns whenever the list already has items.
        // Selections made on this tab therefore survive later visits, and only an empty list is
        // filled from the shared data.
        if (JobOptions?.Count != 0)
            return;

        if (GoSignupTabBarViewModel.CurrentFormData?.JobOptions != null)
        {
            JobOptions.ReplaceWith(GoSignupTabBarViewModel.CurrentFormData.JobOptions);
        }
    }

    private void UpdateNextButtonDisabledState()
    {
        _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, !IsValidInput()));
    }

    /// <summary>
    /// A non-success status shows a general error toast and leaves the shared form data unchanged.
    /// </summary>
    private Task OnValidateAvailabilitySuccess(ValidateAvailabilityStatus status, GoFormData data)
    {
        
        if (status == ValidateAvailabilityStatus.Success)
        {
            // The returned data replaces the shared form data, so the IsAvailable flags read below
            // come from the server's answer.
            GoSignupTabBarViewModel.CurrentFormData = data;
            CheckForAvailableJobOptions();
        }
        else
        {
            AppToastService.ShowToastForGeneralError(viewModelAnalyticsComponentName: AnalyticsComponentName);
        }
        return Task.CompletedTask;
    }

    private void CheckForAvailableJobOptions()
    {
        if(GoSignupTabBarViewModel.CurrentFormData.JobOptions == null)
        {
            AppToastService.ShowToastForGeneralError(viewModelAnalyticsComponentName: AnalyticsComponentName);
            return;
        }

        // For example, A selected and available, B selected but unavailable, and C unselected
        // gives [A].
        List<GoJobOption> selectedAvailableJobOptions = GoSignupTabBarViewModel.CurrentFormData.JobOptions
                .Where(jobOption => jobOption.Selected && jobOption.IsAvailable)
                .ToList();

        // Identified an option that's available to proceed
        if (selectedAvailableJobOptions.Count > 0)
        {
            // Reported as step "5", with the descriptions of the selected available options joined
            // by commas, for example "A".
            SendAnalytics(AnalyticsEvents.event_go_signup_step_work_exp_job_types, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_step_number, 5.ToString()},
                {AnalyticsEvents.parameter_step_name, AnalyticsComponentName},
                {AnalyticsEvents.parameter_go_experience_job_type, string.Join(",", selectedAvailableJobOptions.Where(w => w.Selected).Select(x => x.Description))}
            });

            _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
        }
        else
        {
            // When no selected option is available the flow still moves forward, but it names
            // MailingListTabViewModel as the target instead of the plain next step.
            _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep)
                { NavigateToType = typeof(MailingListTabViewModel) });
        }
    }

    private Task OnValidateAvailabilityError(ServiceStatus serviceStatus)
    {
         return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, serviceCallMethodName: nameof(_goRegistrationService.ValidateAvailability));
    }

    /// <summary>
    /// Unlike the contact tab's check, this one has no side effects. It returns true only when the
    /// local list has items, the shared form data already has a job option list, and at least one
    /// local option is Selected. For example, three options with none selected returns false.
    /// </summary>
    private bool IsValidInput()
    {
        if (JobOptions?.Count == 0)
        {
            return false;
        }
        
        if (GoSignupTabBarViewModel.CurrentFormData?.JobOptions == null)
        {
            return false;
        }
        
        foreach (GoJobOption option in JobOptions)
        {
            if (option.Selected)
            {
                return true;
            }
        }
        
        return false;
    }
}
