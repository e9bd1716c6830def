/*
 * Drives a static explanation tab in the signing flow. It shows a title, a body and two bullet
 * lists, each item with its own tint and icon, all drawn from TextService and ColorSets. No
 * service is called. The one button logs step 7.2 and publishes a NextStep navigation message for
 * the tab host. BankName reads and writes the same static value on
 * OnlineOnboardingOverviewViewModel that the other signing tabs use.
 */
using System;
using System.Drawing;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Models;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using System.Linq.Expressions;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignIdinExplanationViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        /// <summary>
        /// Static name sent with this tab's analytics step and returned by
        /// GetAnalyticsComponentName.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.SignIdinExplanation;

        private string _bankName;

        public string ScreenTitleText => TextService.Format(Messages.Messages.onboarding_sign_introduction_idin_label, TextType.Title);
        public string TitleText => TextService.Format(Messages.Messages.onboarding_sign_explanation_title, TextType.Title);
        public string BodyText => TextService.Format(Messages.Messages.onboarding_sign_explanation_body, TextType.Body);
        /// <summary>
        /// The used and unused lists each have a heading (BulletsUsedLabelText and
        /// BulletsUnusedLabelText) followed by their own bullet texts: two used and three unused.
        /// </summary>
        public string BulletsUsedLabelText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bank_positive, TextType.Label);
        public string BulletUsedOneText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bullet_one, TextType.Label);
        public string BulletUsedTwoText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bullet_two, TextType.Label);
        public string BulletsUnusedLabelText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bank_negative, TextType.Label);
        public string BulletUnusedOneText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bullet_three, TextType.Label);
        public string BulletUnusedTwoText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bullet_four, TextType.Label);
        public string BulletUnusedThreeText => TextService.Format(Messages.Messages.onboarding_sign_explanation_bullet_five, TextType.Label);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_sign_explanation_button_action, TextType.Action);
        /// <summary>
        /// Builds an OpcoOverrideString from three image names and returns it through its
        /// conversion to string, so which name is used depends on that type.
        /// </summary>
        public string ImageResourceBank => new OpcoOverrideString("bank_unknown_alternative", "bank_unknown", "bank_unknown_alternative");
        public string ImageResourceBankEquation => "bank_sign_equation";

        /// <summary>
        /// Used bullets take the positive tint and unused bullets the negative one, so the two
        /// lists look different even though both icons come from plain image names.
        /// </summary>
        public Color BulletUsedImageTintColor => ColorSets.Positive;
        public Color BulletUnusedImageTintColor => ColorSets.Negative;
        public Color TextColorListItems => ColorSets.TitleText;
        public bool MultipleTextLinesForListItems => true;
        public bool IsAlternative => true;
        /// <summary>
        /// The close button and the unused-bullet icon share the same image resource,
        /// "basic_close".
        /// </summary>
        public string ImageResourceClose => "basic_close";
        public string ImageResourceBulletUsed => "basic_check";
        public string ImageResourceBulletUnused => "basic_close";

        // Commands
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

        /// <summary>
        /// Goes through the shared static store, so a value set here is seen by the finish tab, and
        /// a value set there is seen here.
        /// </summary>
        public string BankName
        {
            get => OnlineOnboardingOverviewViewModel.BankName;
            set
            {
                OnlineOnboardingOverviewViewModel.BankName = value;
                // SetProperty compares against the local _bankName, so notification depends on
                // that field rather than on the shared store.
                SetProperty(ref _bankName, value);
                RaisePropertyChanged(() => BodyText);
            }
        }

        // No API on this page, use static
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public SignIdinExplanationViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        public override void TabAppeared()
        {
            // The base TabAppeared runs first, and then BodyText is raised so the view rereads it
            // each time the tab is shown.
            base.TabAppeared();
            RaisePropertyChanged(() => BodyText);
        }

        private Task ExecuteButtonClickedCommandAsync()
        {
            // Logs onboarding step 7.2 of the sign flow, with no extra action label.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.2", AnalyticsEvents.value_step_flow_name_sign);
            // Navigation goes through the messenger, so this view model does not know the next
            // tab; the host that gets the message picks it.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            // No work is awaited, so a completed task is returned to satisfy the async command.
            return Task.CompletedTask;
        }
    }
}
