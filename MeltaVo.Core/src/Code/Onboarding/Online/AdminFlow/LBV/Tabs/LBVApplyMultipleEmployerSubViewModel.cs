/*
 * Handles the yes/no question shown on the multiple-employer tab of the tab-bar flow. Each button
 * first logs onboarding step 5.5 with the answer. The button only acts when three static flags on
 * LBVTabBarViewModel, all set by earlier tabs, are true together. If any of them is false, a tap
 * sends analytics and nothing else. When it does act, the button picks exactly one confirmation
 * page flag and publishes a tab navigation message through the messenger.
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

public class LBVApplyMultipleEmployerSubViewModel : BaseTabViewModel
{
    /// <summary>
    /// Messenger used to publish the tab navigation messages that the tab bar acts on.
    /// </summary>
    private readonly IMvxMessenger _mvxMessenger;

    public static string AnalyticsComponentName => ScreenAnalytics.LbvApplyMultipleEmployer;

    public string TitleText => TextService.Format(Messages.Messages.onboarding_lbv_multiple_active_title, TextType.Body);

    public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_multiple_active_body, TextType.Body);

    public string ButtonNoText => TextService.Format(Messages.Messages.onboarding_lbv_multiple_active_button_no_action, TextType.Action);

    public string ButtonYesText => TextService.Format(Messages.Messages.onboarding_lbv_multiple_active_button_yes_action, TextType.Action);

    public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

    public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);

    public LBVApplyMultipleEmployerSubViewModel(IMvxMessenger mvxMessenger)
    {
        _mvxMessenger = mvxMessenger;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    private Task ExecuteButtonYesClickedCommandAsync()
    {
        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.5", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_yes);

        // This guard reads static state shared across the flow; for example, if the apply tab
        // recorded No (TaxReducationDaldaren false), this branch is skipped and no navigation
        // message is sent.
        if (LBVTabBarViewModel.TaxReducationDaldaren && LBVTabBarViewModel.WorkingAtOtherEmployer && LBVTabBarViewModel.OtherEmployerTaxReductionActive)
        {
            LBVTabBarViewModel.ShowConfirmationPageOne = false;
            LBVTabBarViewModel.ShowConfirmationPageTwo = false;
            // Yes selects confirmation page three and clears the other two, so exactly one page
            // flag is true.
            LBVTabBarViewModel.ShowConfirmationPageThree = true;

            // No NavigateToType is given, so the message asks only for the default next step.
            _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep,
            });
        }

        return Task.CompletedTask;
    }

    private Task ExecuteButtonNoClickedCommandAsync()
    {
        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.5", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_no);

        if (LBVTabBarViewModel.TaxReducationDaldaren && LBVTabBarViewModel.WorkingAtOtherEmployer && LBVTabBarViewModel.OtherEmployerTaxReductionActive)
        {
            // No selects confirmation page one, the same page the apply tab picks when its No
            // button is tapped.
            LBVTabBarViewModel.ShowConfirmationPageOne = true;
            LBVTabBarViewModel.ShowConfirmationPageTwo = false;
            LBVTabBarViewModel.ShowConfirmationPageThree = false;

            // Unlike the Yes path, this message names LBVDateSelectionSubViewModel as the target,
            // jumping straight to the date selection tab.
            _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep,
                NavigateToType = typeof(LBVDateSelectionSubViewModel),
            });
        }

        return Task.CompletedTask;
    }
}
