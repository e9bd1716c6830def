/*
 * Terms tab of the VUD onboarding flow: it lists the VUD chapters under the body text and lets the
 * user toggle acceptance before continuing. Loading starts when the tab appears with an empty
 * chapter list. The request runs in an MvxNotifyTask that the view can bind to, and the service
 * reports back through the success or failure callback. Only the accept flag is kept in the state
 * bundle, so chapters are fetched again whenever the collection is empty. The continue command
 * does nothing until the terms are accepted; then it logs step 6.2 and requests the next tab.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;

/// <summary>
/// Second VUD tab: the chapters of the terms (GetVudChaptersAsync) under the body text; the
/// continue button is enabled once the terms are accepted.
/// </summary>
public class VUDExplanationSubViewModel : BaseTabViewModel
{
    private readonly IMvxMessenger _mvxMessenger;
    private readonly IOnboardingService _onboardingService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    /// <summary>
    /// Wraps the current chapter request so bindings can follow its loading and fault state; it is
    /// replaced by each new request.
    /// </summary>
    private MvxNotifyTask _loaderTask;
    private bool _termsAccepted;

    public static string AnalyticsComponentName => ScreenAnalytics.VudExplanation;
    public string ScreenTitle => TextService.Format(Messages.Messages.onboarding_vud_terms_screentitle_title, TextType.Title);
    public string BodyText => TextService.Format(Messages.Messages.onboarding_vud_terms_body, TextType.Body);
    public string ButtonText => TextService.Format(Messages.Messages.onboarding_vud_terms_button_action, TextType.Action);
    public string TermsSelectorText => TextService.Format(Messages.Messages.onboarding_vud_terms_selector_action, TextType.Action);

    public MvxObservableCollection<VudChapter> Chapters { get; } = new MvxObservableCollection<VudChapter>();

    public MvxNotifyTask LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);
    }

    public bool TermsAccepted
    {
        get => _termsAccepted;
        set => SetProperty(ref _termsAccepted, value);
    }

    /// <summary>
    /// Flips the flag on every tap, so a second tap withdraws the acceptance.
    /// </summary>
    public IMvxCommand TermsSelectorClickedCommand => new MvxCommand(() => TermsAccepted = !TermsAccepted);
    public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

    public VUDExplanationSubViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
    {
        _mvxMessenger = mvxMessenger;
        _onboardingService = onboardingService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    public override void TabAppeared()
    {
        base.TabAppeared();

        // Once chapters have arrived, appearing again does not refetch. An empty result leaves the
        // collection empty, so the next appearance tries again.
        if (Chapters.Count == 0)
        {
            LoaderTask = MvxNotifyTask.Create(() => _onboardingService.GetVudChaptersAsync(OnGetVudChaptersSuccess, OnGetVudChaptersFailure));
        }
    }

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);
        // Stored under the property name, the same key ReloadFromBundle reads back.
        SaveStateToBundle(bundle, nameof(TermsAccepted), TermsAccepted);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);
        TermsAccepted = ReloadFromBundle(state, nameof(TermsAccepted), TermsAccepted);
    }

    private Task OnGetVudChaptersSuccess(List<VudChapter> chapters)
    {
        // A null list from the service becomes an empty one, so ReplaceWith always gets a
        // collection. The replacement runs on the main thread because the collection is bound to
        // the view.
        return InvokeOnMainThreadAsync(() => Chapters.ReplaceWith(chapters ?? new List<VudChapter>()));
    }

    private Task OnGetVudChaptersFailure(ServiceStatus status)
    {
        // The service method name is passed with the status to name the call that failed.
        return _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IOnboardingService.GetVudChaptersAsync));
    }

    private Task ExecuteButtonClickedCommandAsync()
    {
        // Without acceptance a tap sends no analytics and publishes no message.
        if (!TermsAccepted)
        {
            return Task.CompletedTask;
        }

        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "6.2", AnalyticsEvents.value_step_flow_name_vud);
        _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });

        return Task.CompletedTask;
    }
}
