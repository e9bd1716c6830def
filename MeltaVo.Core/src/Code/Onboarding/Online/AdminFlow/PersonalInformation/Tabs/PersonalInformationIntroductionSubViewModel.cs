/*
 * Intro tab of the personal information onboarding flow. It exposes formatted title, body and
 * button text, plus one command. Running the command logs onboarding step 4.1 for the personal
 * information flow. It then publishes a tab navigation message, with this view model as sender,
 * asking for the next step. Nothing is awaited, so the returned task is already complete.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    /// <summary>
    /// First tab of the personal information flow: an intro screen whose only action moves the
    /// tab bar to the profile step.
    /// </summary>
    public class PersonalInformationIntroductionSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _messenger;

        public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationIntroduction;

        /// <summary>
        /// Each of these texts is looked up and formatted again on every read; nothing is cached.
        /// </summary>
        public string Title => TextService.Format(Messages.Messages.onboarding_personalinformation_introduction_title, TextType.Title);
        public string Body => TextService.Format(Messages.Messages.onboarding_personalinformation_introduction_body, TextType.Body);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_personalinformation_introduction_button_action, TextType.Action);

        /// <summary>
        /// Expression-bodied, so every read of the property builds a new command object.
        /// </summary>
        public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(NavigateToNextAsync);

        public PersonalInformationIntroductionSubViewModel(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task NavigateToNextAsync()
        {
            // The step is logged before navigation is requested.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "4.1", AnalyticsEvents.value_step_flow_name_personal_information);

            _messenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });

            return Task.CompletedTask;
        }
    }
}
