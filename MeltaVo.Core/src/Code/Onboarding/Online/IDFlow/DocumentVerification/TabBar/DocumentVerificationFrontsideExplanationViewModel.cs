/*
 * Runs the explanation tab shown before the front-side camera and only moves on once camera access
 * is confirmed. On appearing, it re-enables the button, fills the body text, and picks a static
 * image and a looping animation by the chosen document type. Pressing the button stops the
 * animation, records an analytics step and requests camera permission with texts naming the
 * document type and the app. Only when permission is granted and the device supports capture does
 * it disable the button and publish a next-step message; otherwise an error toast is shown and the
 * user stays on the tab.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
	public class DocumentVerificationFrontsideExplanationViewModel : BaseTabViewModel
	{
		public static string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationFrontsideExplanation;
		
		private readonly IMvxMessenger _mvxMessenger;
		private readonly IPermissionsService _permissionsService;
		
		/// <summary>
		/// Starts without animation; TabAppeared switches it to the loop and the button press turns
		/// it off again.
		/// </summary>
		private AnimationViewState _animationState = AnimationViewState.NoAnimation;

		private string _bodyText;
		private string _imageResource;
		private string _animationResource;
		private bool _isButtonDisabled;
		
		/// <summary>
		/// Read fresh each time from the overview screen's chosen document type: Passport gets the
		/// passport text and every other type gets the identity-card text.
		/// </summary>
		private string _documentTypeText => (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport) ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text) : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text);

		public string BodyText
		{
			get => _bodyText;
			set => SetProperty(ref _bodyText, value);
		}

		public string ImageResource
		{
			get => _imageResource;
			set => SetProperty(ref _imageResource, value);
		}
		
		public string AnimationResource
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

		public bool IsButtonDisabled
		{
			get => _isButtonDisabled;
			set => SetProperty(ref _isButtonDisabled, value);
		}

		public string ButtonText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_button, TextType.Action);

		public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

		public DocumentVerificationFrontsideExplanationViewModel(IMvxMessenger mvxMessenger, IPermissionsService permissionsService)
		{
			_mvxMessenger = mvxMessenger;
			_permissionsService = permissionsService;
		}

		public override void TabAppeared()
		{
			base.TabAppeared();

			// Re-enabled on each appearance, because a successful navigation leaves the button
			// disabled.
			IsButtonDisabled = false;
			
			BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_body, TextType.Body, _documentTypeText);
			// Image and animation names both follow the document type, with identity-card assets
			// for any type other than Passport.
			ImageResource = (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport) ? "passport_explanation_front" : "id_explanation_front";

			// Always show animation when viewing the screen
			AnimationState = AnimationViewState.ShowingAnimationLoop;
			AnimationResource = (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport) ? "passport_front_explanation" : "id_front_explanation";
		}
		
		public override string GetAnalyticsComponentName() { return AnalyticsComponentName; }

		private async Task ExecuteButtonClickedCommandAsync()
		{
			// Stops the loop before the permission prompt and navigation.
			AnimationState = AnimationViewState.NoAnimation;
			
			AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.5", AnalyticsEvents.value_step_flow_name_document_verification);
			
			await RequestPermissionsForCameraAndNavigate();
		}

		private async Task RequestPermissionsForCameraAndNavigate()
		{
			try
			{
				// The rationale body is formatted with the document type text and the app name, so
				// the prompt names what will be photographed.
				var permissionsStatuses = await _permissionsService.RequestPermissionsAsync(new[] { Code.Common.Services.Permissions.Model.AppPermission.Camera }, TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_permission_title, TextType.Title), TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_permission_body, TextType.Body, _documentTypeText, TextService.Format(Messages.Messages.main_app_name)), TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_permission_button, TextType.Action), false);

				var cameraPermissionStatus = Code.Common.Services.Permissions.Model.AppPermissionStatus.Unknown;
				permissionsStatuses.TryGetValue(Code.Common.Services.Permissions.Model.AppPermission.Camera, out cameraPermissionStatus);

				// Any status other than Granted ends here with a toast and leaves the button
				// enabled, so the user can press it again.
				if (cameraPermissionStatus != Code.Common.Services.Permissions.Model.AppPermissionStatus.Granted)
				{
					
					await AppToastService.ShowToast(TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_permission_notgranted), AnalyticsComponentName, MileFen.Core.Enums.ToastState.Error, MileFen.Core.Enums.ToastDuration.MEDIUM);
					
					return;
				}
				
				// Permission alone is not enough: devices where MAUI's MediaPicker reports no
				// capture support also stop here with a toast.
				if (!Microsoft.Maui.Media.MediaPicker.IsCaptureSupported)
				{					
					await AppToastService.ShowToast(TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_explain_camera_notsupported), AnalyticsComponentName, MileFen.Core.Enums.ToastState.Error, MileFen.Core.Enums.ToastDuration.MEDIUM);
					
					return;
				}
				
				if (cameraPermissionStatus == Code.Common.Services.Permissions.Model.AppPermissionStatus.Granted)
				{
					// Only reached with Granted status; disabling the button keeps it from being
					// pressed again while the next step opens.
					IsButtonDisabled = true;
				}
				else
				{
					IsButtonDisabled = false;
				}
				
				_mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
			}
			catch (System.Threading.Tasks.TaskCanceledException)
			{
				// A cancelled permission request just re-enables the button, with no toast and no
				// navigation.
				IsButtonDisabled = false;
			}
		}
	}
}
