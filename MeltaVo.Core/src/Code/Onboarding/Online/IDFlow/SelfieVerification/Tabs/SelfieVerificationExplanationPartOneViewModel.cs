/*
 * Shows the first explanation tab of the selfie verification flow and fetches the selfie file
 * requirements in the background. On each appearance it formats the title and the body. The body
 * includes a passport or identity-card phrase, chosen from the document type stored statically on
 * the overview view model. While the static FileRequirement is still null, it calls the onboarding
 * service and exposes the call as LoaderTask for binding. A successful result is stored in that
 * same static field, and a failure is passed to the error handling service on the main thread. The
 * button sends analytics step 3.1 and publishes a next-step navigation message.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using Color = System.Drawing.Color;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    public class SelfieVerificationExplanationPartOneViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        
        private string _bodyText;
        private string _titleText;
        /// <summary>
        /// Backing field for LoaderTask, which wraps the requirements request so the view can bind
        /// to its running and completed state.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        public static string AnalyticsComponentName => ScreenAnalytics.SelfieVerificationExplanationPartOne;
        
        /// <summary>
        /// Only Passport selects the passport text. Any other value, including an unset default,
        /// falls through to the identity-card text.
        /// </summary>
        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default)
            : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default);
        
        public string BodyText
        {
            get => _bodyText;
            set => SetProperty(ref _bodyText, value);
        }

        public string TitleText
        {
            get => _titleText;
            set => SetProperty(ref _titleText, value);
        }
        
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }
        
        /// <summary>
        /// Like the colour overrides, this holds one value for each of three variants and is
        /// converted implicitly to bool.
        /// </summary>
        public bool IsAlternative => new OpcoOverrideBool(true, false, false);
        public override Color PageBackgroundColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary,
            OpcoColors.RalrenorColors.UIWhite,
            OpcoColors.PrinoraColors.UIWhite);

        public Color TextTintTextFieldColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandTertiary,
            OpcoColors.RalrenorColors.UIGrey60,
            OpcoColors.PrinoraColors.UIWhite);
        /// <summary>
        /// Two of the three variants get an empty string, so for those variants no image name is
        /// given.
        /// </summary>
        public string ImageResource => new OpcoOverrideString("selfie_person_in_circle", string.Empty, string.Empty);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_one_button, TextType.Action);

        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);
        
        public SelfieVerificationExplanationPartOneViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override async void TabAppeared()
        {
            base.TabAppeared();

            // The document type phrase is passed as the format argument of the body message.
            BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_one_body, TextType.Body, _documentTypeText);
            TitleText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_one_title, TextType.Title, _titleText);
            
            // Because the requirement is static, it is fetched at most once while a successful
            // result is held. Each later appearance skips the call. After a failure the field
            // stays null, so the next appearance tries again.
            if (SelfieVerificationTabBarViewModel.FileRequirement == null)
            {
                // The request is given two callbacks instead of returning a value: one receives
                // the requirement, the other receives the service status.
                LoaderTask = MvxNotifyTask.Create(_onboardingService.GetSelfieRequirementsAsync(
                    OnGetSelfieRequirementsSuccess,
                    OnGetSelfieRequirementsFailure));
                // Awaiting here keeps TabAppeared from finishing its work until the request and
                // its callbacks have run.
                await LoaderTask.Task;
            }
        }

        private Task OnGetSelfieRequirementsSuccess(IdentificationFileRequirement identificationFileRequirement)
        {
            // Writing the shared static field makes the requirement visible to the tab bar and to
            // later tabs, and it stops further fetches from TabAppeared.
            SelfieVerificationTabBarViewModel.FileRequirement = identificationFileRequirement;
            
            return Task.CompletedTask;
        }
        
        private async Task OnGetSelfieRequirementsFailure(ServiceStatus serviceStatus)
        {
            // The error handler is invoked through InvokeOnMainThreadAsync, with the service
            // method's name given as context.
            await InvokeOnMainThreadAsync(async () => {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetSelfieRequirementsAsync));
            });
        }
        
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// The button only records analytics and requests the next tab. It does not wait for the
        /// requirements request to finish.
        /// </summary>
        private Task ExecuteButtonClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "3.1", AnalyticsEvents.value_step_flow_name_selfie_verification);
            
            var onlineOnboardingTabNavigationMessage = new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            };
            _mvxMessenger.Publish(onlineOnboardingTabNavigationMessage);
            
            return Task.CompletedTask;
        }
    }
}
