/*
 * Drives the tab that photographs the front of the identity document. When the tab appears, it
 * fills the instruction text and shows the camera and the shutter button. The take-photo command
 * hides both and hands over to the base class's TakePhoto. The view reports the capture through
 * PhotoTakenCommand, which converts the on-screen border into image pixels, crops it, and stores
 * the resulting path in the static DocumentVerificationTabBarViewModel.FrontsidePhotoFilePath
 * before publishing a next-step navigation message. A wrong orientation brings the camera back
 * with a warning toast, and a missing camera shows a general error and closes the parent.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ImageService;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
	public class DocumentVerificationFrontsideCameraViewModel : BaseTabPhotoViewModel
	{
		public static string AnalyticsComponentName = ScreenAnalytics.DocumentVerificationFrontsideCamera;
		
		private readonly IMvxMessenger _mvxMessenger;
		private readonly IImageService _imageService;
		
		private string _bodyText;
		private bool _isCameraVisible;
		private bool _takePhotoButtonVisible;
		
		/// <summary>
		/// Recomputed on each read from the document type chosen on the overview screen: Passport
		/// gets the passport text and every other type gets the identity-card text.
		/// </summary>
		private string _documentTypeText => (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport) ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text) : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text);

		public Color TextTintTextFieldColor
        {
            get => new MileFen.Core.Common.Models.OpcoOverrideColor(
                    SolneriaColors.BrandTertiary,
                    RalrenorColors.UIWhite,
                    PrinoraColors.UIWhite);
        }
		
		public string BodyText
		{
			get => _bodyText;
			set => SetProperty(ref _bodyText, value);
		}

		public bool IsCameraVisible
		{
			get => _isCameraVisible;
			set => SetProperty(ref _isCameraVisible, value);
		}

		public bool TakePhotoButtonVisible
		{
			get => _takePhotoButtonVisible;
			set => SetProperty(ref _takePhotoButtonVisible, value);
		}

		public string ImageResourceTakePhoto => "camera_shutter";

		public override Color PageBackgroundColor => new MileFen.Core.Common.Models.OpcoOverrideColor(
			SolneriaColors.BrandSecondary,
			RalrenorColors.UIGrey60,
			PrinoraColors.BrandPrimary1);

		public IMvxAsyncCommand TakePhotoCommand => new MvxAsyncCommand(ExecuteTakePhotoCommandAsync);
		public IMvxAsyncCommand<(string, int, int, int)> PhotoTakenCommand => new MvxAsyncCommand<(string, int, int, int)>(ExecutePhotoTakenCommandAsync);
		public IMvxAsyncCommand InvalidOrientationCommand => new MvxAsyncCommand(ExecuteInvalidOrientationCommandAsync);
		
		public DocumentVerificationFrontsideCameraViewModel(IMvxMessenger mvxMessenger, IImageService imageService)
		{
			_mvxMessenger = mvxMessenger;
			_imageService = imageService;
			
			// Name under which ExecutePhotoTakenCommandAsync writes the cropped image to the
			// onboarding file cache.
			FileName = "voorkant.png";
		}

		public override string GetAnalyticsComponentName() { return AnalyticsComponentName; }

		public override async void TabAppeared()
		{
			base.TabAppeared();
			
			// Clears any blocking loader still showing before the camera is shown again.
			ShowBlockingLoader = false;
			
			BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_camera_body, TextType.Title, _documentTypeText);
			
			await MakeCameraVisible();
		}

		private Task MakeCameraVisible()
		{
			IsCameraVisible = true;
			TakePhotoButtonVisible = true;

			return Task.CompletedTask;
		}

		private async Task ExecuteTakePhotoCommandAsync()
		{
			// Camera and shutter stay hidden after capture, so the button can't start a second
			// photo; they return only through TabAppeared or the invalid-orientation command.
			IsCameraVisible = false;
			TakePhotoButtonVisible = false;

			await TakePhoto();
		}

		public async Task ExecutePhotoTakenCommandAsync((string path, int width, int borderLeftRight, int borderTopBottom) result)
		{
			var imageDimensions = await _imageService.GetImageDimensionsForPath(result.path, true);

			// The view measures the border against its own displayed width, and scaling by the
			// real image width maps it to photo pixels. For example, a 3000-pixel photo shown 1000
			// wide gives 3.0, so borders of 20 and 40 become 60 and 120.
			var multiply = (double)imageDimensions.Width / result.width;
			var actualWidthBorderLeftRightPhoto = multiply * result.borderLeftRight;
			var actualHeightBorderTopBottomPhoto = multiply * result.borderTopBottom;

			string croppedFilePath = null;
			
			// When both borders are zero, no cropping is done and the original capture path is
			// kept.
			if (actualWidthBorderLeftRightPhoto > 0 || actualHeightBorderTopBottomPhoto > 0)
			{
				var croppedFileInBytes = await _imageService.CropBorderFromImage(result.path, actualWidthBorderLeftRightPhoto, actualHeightBorderTopBottomPhoto, true);
				
				if (croppedFileInBytes != null)
				{
					croppedFilePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(croppedFileInBytes, FileName);
				}
			}
			
			// Falls back to the uncropped photo when no crop happened or the crop returned no
			// bytes.
			DocumentVerificationTabBarViewModel.FrontsidePhotoFilePath = !string.IsNullOrEmpty(croppedFilePath) ? croppedFilePath : result.path;

			ShowBlockingLoader = false;
			
			AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.6", AnalyticsEvents.value_step_flow_name_document_verification, AnalyticsEvents.value_user_input_photo_taken);
			
			// Publishing after the path is stored means the next step finds the front-side photo
			// already set.
			_mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
		}

		private async Task ExecuteInvalidOrientationCommandAsync()
		{
			IsCameraVisible = true;
			TakePhotoButtonVisible = true;
			
			await AppToastService.ShowToast(TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_camera_warning), AnalyticsComponentName, MileFen.Core.Enums.ToastState.Error, MileFen.Core.Enums.ToastDuration.MEDIUM);
		}

		public override async Task ExecuteCameraNotFoundCommandAsync()
		{
			LogTrace.TaggedTrace(GetType().Name, "Camera not found so abort flow");
			
			await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteCameraNotFoundCommandAsync));

			await PublishCloseParent(false);
		}
	}
}
