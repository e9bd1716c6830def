/*
 * Shows the explanation tab that comes before photographing the back of the chosen identity
 * document. On each appearance, TabAppeared picks the body text, still image and looping animation
 * for either a passport or any other document type, then starts the animation. The button command
 * stops the animation, sends the onboarding analytics step and publishes a NextStep navigation
 * message for the tab bar.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationBacksideExplanationViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;

        private string? _bodyText;
        private string? _imageResource;
        private string? _animationResource;
        /// <summary>
        /// Starts stopped; TabAppeared sets it to Moving and the button click sets it back to
        /// Stopped.
        /// </summary>
        private AnimationViewState _animationState = AnimationViewState.Stopped;

        public static new string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationBacksideExplanation;

        public string? BodyText
        {
            get => _bodyText;
            set => SetProperty(ref _bodyText, value);
        }

        public string? ImageResource
        {
            get => _imageResource;
            set => SetProperty(ref _imageResource, value);
        }

        public string? AnimationResource
        {
            get => _animationResource;
            set => SetProperty(ref _animationResource, value);
        }

        public bool LoopAnimation => true;

        public AnimationViewState AnimationState
        {
            get => _animationState;
            set => SetProperty(ref _animationState, value);
        }

        public string? ButtonText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_explain_button, TextType.Action);

        /// <summary>
        /// A new command wrapping the same handler is created on each read.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

        // Constructor
        public DocumentVerificationBacksideExplanationViewModel(
            IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        public override void TabAppeared()
        {
            base.TabAppeared();

            // The three choices below test the same static document type, so text, image and
            // animation always belong to one document; any type other than Passport gets the
            // identity-card variants.
            BodyText = OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
                ? TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_explain_body_passport, TextType.Body)
                : TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_explain_body_identitycard, TextType.Body);

            ImageResource = OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
                ? "passport_explanation_back"
                : "id_explanation_back";

            // Set on every appearance, so coming back to the tab after the button stopped the
            // animation starts it again.
            AnimationState = AnimationViewState.Moving;

            AnimationResource = OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
                ? "passport_back_explanation"
                : "id_back_explanation";
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Completes synchronously. The animation is stopped before the NextStep message is
        /// published, and the analytics step is sent without the user-input value that the camera
        /// tab adds.
        /// </summary>
        private Task ExecuteButtonClickedCommandAsync()
        {
            AnimationState = AnimationViewState.Stopped;

            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.8", AnalyticsEvents.value_step_flow_name_document_verification);

            _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep,
            });

            return Task.CompletedTask;
        }
    }
}
