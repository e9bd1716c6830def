/*
 * Handles the first yes/no question on the apply tab, recording the answer in static state on
 * LBVTabBarViewModel that later tabs read. Each button logs onboarding step 5.2 with the answer
 * and then publishes a navigation message. Yes stores true and moves to the default next step. No
 * stores false, selects confirmation page one and jumps directly to date selection.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs;

public class LBVApplySubViewModel : BaseTabViewModel
{
    private readonly IMvxMessenger _mvxMessenger;

    public static string AnalyticsComponentName => ScreenAnalytics.LbvApply;

    public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_apply_body, TextType.Body);

    public string ButtonNoText => TextService.Format(Messages.Messages.onboarding_lbv_apply_button_no_action, TextType.Action);

    public string ButtonYesText => TextService.Format(Messages.Messages.onboarding_lbv_apply_button_yes_action, TextType.Action);

    public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

    public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);

    public LBVApplySubViewModel(IMvxMessenger mvxMessenger)
    {
        _mvxMessenger = mvxMessenger;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    private Task ExecuteButtonYesClickedCommandAsync()
    {
        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.2", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_yes);

        // The multiple-employer tab needs this flag set to true, along with two other flags,
        // before its buttons do anything beyond analytics.
        LBVTabBarViewModel.TaxReducationDaldaren = true;

        // Publishing without NavigateToType leaves the choice of the next tab to the tab bar's
        // default next step.
        _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new(this)
        {
            NavigationType = OnlineOnboardingTabNavigationType.NextStep,
        });

        return Task.CompletedTask;
    }

    private Task ExecuteButtonNoClickedCommandAsync()
    {
        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.2", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_no);

        // Clearing the flag and setting the page flags here means later tabs see a consistent
        // state even if an earlier Yes had set TaxReducationDaldaren.
        LBVTabBarViewModel.TaxReducationDaldaren = false;
        LBVTabBarViewModel.ShowConfirmationPageOne = true;
        LBVTabBarViewModel.ShowConfirmationPageTwo = false;
        LBVTabBarViewModel.ShowConfirmationPageThree = false;

        // The explicit target skips the intermediate tabs and goes straight to
        // LBVDateSelectionSubViewModel.
        _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new(this)
        {
            NavigationType = OnlineOnboardingTabNavigationType.NextStep,
            NavigateToType = typeof(LBVDateSelectionSubViewModel),
        });

        return Task.CompletedTask;
    }
}
