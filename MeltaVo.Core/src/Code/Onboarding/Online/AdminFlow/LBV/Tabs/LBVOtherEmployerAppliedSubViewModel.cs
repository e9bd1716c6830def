/*
 * Handles a yes/no screen in the LBV onboarding tabs. Each button logs onboarding step "5.4" with
 * the answer and stores it in the static OtherEmployerTaxReductionActive flag on
 * LBVTabBarViewModel. Yes always publishes a plain next-step navigation message through the
 * messenger. No publishes a message only when TaxReducationDaldaren and WorkingAtOtherEmployer are
 * both already true; it then switches the confirmation-page flags to page two and targets the date
 * selection screen. Those static flags are shared across screens, and WorkingAtOtherEmployer is
 * set by LBVOtherEmployerSubViewModel.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs
{
    public class LBVOtherEmployerAppliedSubViewModel : BaseTabViewModel
    {
        readonly IMvxMessenger _mvxMessenger;

        public static string AnalyticsComponentName => ScreenAnalytics.LbvOtherEmployerApplied;

        public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_otheremployer_applied_body, TextType.Body);

        public string ButtonNoText => TextService.Format(Messages.Messages.onboarding_lbv_otheremployer_applied_button_no_action, TextType.Action);

        public string ButtonYesText => TextService.Format(Messages.Messages.onboarding_lbv_otheremployer_applied_button_yes_action, TextType.Action);

        /// <summary>
        /// Each read of these properties builds a new MvxAsyncCommand instance.
        /// </summary>
        public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

        public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);

        public LBVOtherEmployerAppliedSubViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task ExecuteButtonYesClickedCommandAsync()
        {
            // The step id "5.4" follows "5.3", which the other-employer screen logs.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.4", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_yes);

            // This flag is static, so the answer stays visible to every other screen after this
            // view model is gone.
            LBVTabBarViewModel.OtherEmployerTaxReductionActive = true;
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });

            return Task.CompletedTask;
        }

        private Task ExecuteButtonNoClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.4", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_no);

            LBVTabBarViewModel.OtherEmployerTaxReductionActive = false;

            // If either flag is false, No records the answer and logs the step but publishes no
            // navigation message.
            if (LBVTabBarViewModel.TaxReducationDaldaren && LBVTabBarViewModel.WorkingAtOtherEmployer)
            {
                // These flags are set before the message is published, leaving page two as the
                // only confirmation page flagged true.
                LBVTabBarViewModel.ShowConfirmationPageOne = false;
                LBVTabBarViewModel.ShowConfirmationPageTwo = true;
                LBVTabBarViewModel.ShowConfirmationPageThree = false;

                // NavigateToType sends the flow straight to date selection instead of the default
                // next step.
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep, NavigateToType = typeof(LBVDateSelectionSubViewModel) });
            }

            return Task.CompletedTask;
        }
    }
}
