/*
 * Handles the yes/no "other employer" screen in the LBV onboarding tabs, logged as step "5.3". The
 * answer is stored in the static WorkingAtOtherEmployer flag on LBVTabBarViewModel, which the
 * applied screen reads later. Yes publishes a plain next-step message through the messenger. No
 * sets the confirmation-page flags to page two only and publishes a message aimed directly at
 * LBVDateSelectionSubViewModel. This matches the flags and target that the applied screen's No
 * branch uses, so both routes into date selection leave the same page state.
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
    public class LBVOtherEmployerSubViewModel : BaseTabViewModel
    {
        readonly IMvxMessenger _mvxMessenger;

        public static string AnalyticsComponentName => ScreenAnalytics.LbvOtherEmployer;

        public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_otheremployer_body, TextType.Body);

        public string ButtonNoText => TextService.Format(Messages.Messages.onboarding_lbv_otheremployer_button_no_action, TextType.Action);

        public string ButtonYesText => TextService.Format(Messages.Messages.onboarding_lbv_otheremployer_button_yes_action, TextType.Action);

        /// <summary>
        /// Each read of these properties builds a new MvxAsyncCommand instance.
        /// </summary>
        public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

        public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);

        public LBVOtherEmployerSubViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        /// <summary>
        /// Returns the same static name that the step events below send, so screen-level and
        /// step-level analytics share one component name.
        /// </summary>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task ExecuteButtonYesClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.3", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_yes);

            // A "yes" takes the default next step, where the follow-up screen reads this flag
            // together with TaxReducationDaldaren.
            LBVTabBarViewModel.WorkingAtOtherEmployer = true;
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });

            return Task.CompletedTask;
        }

        private Task ExecuteButtonNoClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.3", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_no);

            // With this false, the applied screen's No branch would never navigate, because it
            // requires this flag to be true.
            LBVTabBarViewModel.WorkingAtOtherEmployer = false;
            // The same page-two-only pattern as the applied screen's No branch, set before the
            // message is published.
            LBVTabBarViewModel.ShowConfirmationPageOne = false;
            LBVTabBarViewModel.ShowConfirmationPageTwo = true;
            LBVTabBarViewModel.ShowConfirmationPageThree = false;

            // NavigateToType jumps straight to date selection, skipping the screen that the
            // default next step reaches after a yes.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep, NavigateToType = typeof(LBVDateSelectionSubViewModel) });

            return Task.CompletedTask;
        }
    }
}
