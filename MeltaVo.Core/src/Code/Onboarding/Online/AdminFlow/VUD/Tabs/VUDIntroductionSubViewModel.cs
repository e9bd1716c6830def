/*
 * First tab of the VUD onboarding flow. It exposes formatted title, body and button text, and one
 * command. The command logs onboarding step 6.1 for the VUD flow and publishes a tab navigation
 * message, sent by this view model, asking for the next step. Nothing is awaited, so the returned
 * task is already complete.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;

/// <summary>
/// First VUD tab: an intro screen whose only action moves the tab bar to the explanation.
/// </summary>
public class VUDIntroductionSubViewModel : BaseTabViewModel
{
    private readonly IMvxMessenger _mvxMessenger;

    public static string AnalyticsComponentName => ScreenAnalytics.VudIntroduction;
    public string Title => TextService.Format(Messages.Messages.onboarding_vud_introduction_title, TextType.Title);
    public string Body => TextService.Format(Messages.Messages.onboarding_vud_introduction_body, TextType.Body);
    public string ButtonText => TextService.Format(Messages.Messages.onboarding_vud_introduction_button_action, TextType.Action);
    /// <summary>
    /// Expression-bodied, so each read builds a new command instance.
    /// </summary>
    public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

    public VUDIntroductionSubViewModel(IMvxMessenger mvxMessenger)
    {
        _mvxMessenger = mvxMessenger;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    private Task ExecuteButtonClickedCommandAsync()
    {
        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "6.1", AnalyticsEvents.value_step_flow_name_vud);
        _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });

        return Task.CompletedTask;
    }
}
