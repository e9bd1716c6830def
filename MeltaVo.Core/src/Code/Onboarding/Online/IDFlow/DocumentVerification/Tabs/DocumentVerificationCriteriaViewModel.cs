/*
 * Drives a tab in the online onboarding document-verification flow that shows photo criteria for
 * the identity document chosen earlier. Each time the tab appears, it fills the body text and five
 * example image names based on whether that choice is a passport; any other type falls back to the
 * identity-card text and images. The button command records an analytics step and then publishes a
 * navigation message asking the hosting flow to advance. The document type is read from a static
 * property on the overview view model, so that choice must be set before this tab appears.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
    public class DocumentVerificationCriteriaViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Used only to publish the next-step navigation message when the button is pressed.
        /// </summary>
        private readonly IMvxMessenger _mvxMessenger;

        /// <summary>
        /// All five example image names stay null until TabAppeared first runs, because that is the
        /// only place they are set.
        /// </summary>
        private string _imageResourceExampleOne;
        public string ImageResourceExampleOne
        {
            get => _imageResourceExampleOne;
            set => SetProperty(ref _imageResourceExampleOne, value);
        }

        private string _imageResourceExampleTwo;
        public string ImageResourceExampleTwo
        {
            get => _imageResourceExampleTwo;
            set => SetProperty(ref _imageResourceExampleTwo, value);
        }

        private string _imageResourceExampleThree;
        public string ImageResourceExampleThree
        {
            get => _imageResourceExampleThree;
            set => SetProperty(ref _imageResourceExampleThree, value);
        }

        private string _imageResourceExampleFour;
        public string ImageResourceExampleFour
        {
            get => _imageResourceExampleFour;
            set => SetProperty(ref _imageResourceExampleFour, value);
        }

        private string _imageResourceExampleFive;
        public string ImageResourceExampleFive
        {
            get => _imageResourceExampleFive;
            set => SetProperty(ref _imageResourceExampleFive, value);
        }

        private string _bodyText;
        public string BodyText
        {
            get => _bodyText;
            set => SetProperty(ref _bodyText, value);
        }

        /// <summary>
        /// Evaluated on every read, so it follows the current static choice; any type other than
        /// Passport, including an unset default, yields the identity-card text.
        /// </summary>
        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType switch {
            IdentificationDocumentType.Passport => TextService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default),
            _ => TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default),
        };

        /// <summary>
        /// Also re-read on each access, so the five image choices in TabAppeared all see the same
        /// value unless the choice changes mid-call.
        /// </summary>
        private bool _isPassportType =>
            OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport;

        public string ExplanationBodyText => TextService.Format(Messages.Messages.onboarding_documentverification_photocriteria_explanation_body, TextType.Label);

        public string ExplanationOneText => TextService.Format(Messages.Messages.onboarding_documentverification_photocriteria_explanation_one_label, TextType.Label);

        public string ExplanationTwoText => TextService.Format(Messages.Messages.onboarding_documentverification_photocriteria_explanation_two_label, TextType.Label);

        public string ExplanationThreeText => TextService.Format(Messages.Messages.onboarding_documentverification_photocriteria_explanation_three_label, TextType.Label);

        public string ButtonText => TextService.Format(Messages.Messages.onboarding_documentverification_photocriteria_button_action, TextType.Action);

        /// <summary>
        /// The expression body builds a new command object on every get, so bindings that read it
        /// twice hold different instances.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand =>
            new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

        public static string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationCriteria;

        public DocumentVerificationCriteriaViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        /// <summary>
        /// Recomputes text and images on every appearance, so switching document type between
        /// visits is reflected here.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();

            // The localized document name is passed as a format argument into the body message, so
            // one template serves both document types.
            BodyText = TextService.Format(Messages.Messages.onboarding_documentverification_photocriteria_body, TextType.Body, _documentTypeText);

            ImageResourceExampleOne = _isPassportType ? "passport_photo_shadow" : "id_photo_shadow";
            ImageResourceExampleTwo = _isPassportType ? "passport_photo_glare" : "id_photo_glare";
            ImageResourceExampleThree = _isPassportType ? "passport_photo_too_far" : "id_photo_too_far";
            ImageResourceExampleFour = _isPassportType ? "passport_photo_too_close" : "id_photo_too_close";
            ImageResourceExampleFive = _isPassportType ? "passport_photo_perfect" : "id_photo_perfect";
        }

        private Task ExecuteButtonClickedCommandAsync()
        {
            // Analytics is sent before the message is published, so the step is recorded even if a
            // subscriber throws.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.4", AnalyticsEvents.value_step_flow_name_document_verification);

            // The view model passes itself as the sender so subscribers can tell which tab asked
            // to move to the next step.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep,
            });

            // All work is synchronous, so a completed task satisfies the async command.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The instance override returns the static name, so callers holding only the base tab type
        /// get the same value.
        /// </summary>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
    }
}
