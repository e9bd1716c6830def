/*
 * Drives the camera tab for photographing the back of the chosen identity document. When the tab
 * appears, it sets the body text and shows the camera and shutter button. The take-photo command
 * hides both and calls the TakePhoto delegate. The view then reports the saved photo through
 * PhotoTakenCommand, or a wrong orientation through InvalidOrientationCommand. A taken photo is
 * cropped to match the on-screen frame and its path is stored in the static
 * DocumentVerificationTabBarViewModel.BacksidePhotoFilePath for the review tab, after which a
 * NextStep navigation message is published.
 */
#nullable enable

using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ImageService;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationBacksideCameraViewModel : BaseTabPhotoViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;

        private readonly IImageService _imageService;

        private string? _bodyText;
        private bool _isCameraVisible;
        private bool _takePhotoButtonVisible;

        /// <summary>
        /// Hides the base member of the same name, so GetAnalyticsComponentName below returns this
        /// screen's name.
        /// </summary>
        public static new string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationBackSideCamera;

        /// <summary>
        /// Recomputed on every read, so it follows the document type chosen at the time the tab
        /// appears; any type other than Passport gets the identity-card text.
        /// </summary>
        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
            ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text)
            : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text);

        public string? BodyText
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

        public string? ImageResourceTakePhoto => "camera_shutter";

        public Color TextTintTextFieldColor =>
            new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandTertiary, OpcoColors.RalrenorColors.UIWhite, OpcoColors.PrinoraColors.UIWhite);

        public override Color PageBackgroundColor =>
            new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandPrimary1);

        /// <summary>
        /// Each read of these command properties builds a new command instance around the same
        /// handler.
        /// </summary>
        public IMvxAsyncCommand TakePhotoCommand => new MvxAsyncCommand(ExecuteTakePhotoCommandAsync);

        public IMvxAsyncCommand<Tuple<string, int, int, int>>? PhotoTakenCommand => new MvxAsyncCommand<Tuple<string, int, int, int>>(ExecutePhotoTakenCommandAsync);

        public IMvxAsyncCommand? InvalidOrientationCommand => new MvxAsyncCommand(ExecuteInvalidOrientationCommandAsync);

        // Constructor
        public DocumentVerificationBacksideCameraViewModel(
            IMvxMessenger mvxMessenger,
            IImageService imageService)
        {
            _mvxMessenger = mvxMessenger;
            _imageService = imageService;

            // Used as the name of the cached cropped image in ExecutePhotoTakenCommandAsync.
            FileName = "achterkant.png";
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Declared async void as an override, so the caller cannot observe exceptions after the
        /// await. The body text and camera state are set again on every appearance, which brings
        /// back a camera left hidden by an earlier capture.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();

            ShowBlockingLoader = false;

            BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_camera_body, TextType.Title, _documentTypeText);

            await MakeCameraVisible();
        }

        /// <summary>
        /// Finishes synchronously and returns an already completed task.
        /// </summary>
        private Task MakeCameraVisible()
        {
            IsCameraVisible = true;

            TakePhotoButtonVisible = true;

            return Task.CompletedTask;
        }

        private async Task ExecuteTakePhotoCommandAsync()
        {
            // Camera and shutter stay hidden until InvalidOrientationCommand or the next
            // TabAppeared shows them again.
            IsCameraVisible = false;

            TakePhotoButtonVisible = false;

            // TakePhoto must be assigned before this command runs; a null delegate throws here.
            await TakePhoto!.Invoke();
        }

        /// <summary>
        /// Tuple items are, in order: the path of the saved photo, the width of the camera view,
        /// and the left/right and top/bottom frame borders in view units.
        /// </summary>
        private async Task ExecutePhotoTakenCommandAsync(Tuple<string, int, int, int> result)
        {
            string originalFilePath = result.Item1;
            int cameraViewWidth = result.Item2;
            int widthBorderLeftRightCameraView = result.Item3;
            int heightBorderTopBottomCameraView = result.Item4;

            Size imageDimensions = await _imageService.GetImageDimensionsForPath(originalFilePath);

            // Scale from view units to image pixels, taken from the widths only. Example: a 3000
            // px wide photo from a 1000-unit view gives 3.0, so borders of 20 and 50 become 60 and
            // 150 px.
            double multiply = (double) imageDimensions.Width / cameraViewWidth;
            double actualWidthBorderLeftRightPhoto = multiply * widthBorderLeftRightCameraView;
            double actualHeightBorderTopBottomPhoto = multiply * heightBorderTopBottomCameraView;

            string? croppedFilePath = null;

            // Cropping runs only when some border is positive; with both borders zero the original
            // photo is kept.
            if (actualWidthBorderLeftRightPhoto > 0 || actualHeightBorderTopBottomPhoto > 0)
            {
                // The casts truncate toward zero, so a border of 60.9 px crops 60 px.
                byte[]? croppedFileInBytes = await _imageService.CropBorderFromImage(
                    originalFilePath,
                    (int) actualWidthBorderLeftRightPhoto,
                    (int) actualHeightBorderTopBottomPhoto);

                // A null crop result leaves croppedFilePath null, and the original photo is used
                // instead.
                if (croppedFileInBytes != null)
                {
                    croppedFilePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(croppedFileInBytes, FileName!);
                }
            }

            // Static hand-off to the review tab, which reads this path when it appears.
            DocumentVerificationTabBarViewModel.BacksidePhotoFilePath = !string.IsNullOrEmpty(croppedFilePath) ? croppedFilePath : originalFilePath;

            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.9", AnalyticsEvents.value_step_flow_name_document_verification, AnalyticsEvents.value_user_input_photo_taken);

            _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep,
            });

            ShowBlockingLoader = false;
        }

        /// <summary>
        /// Runs when the view rejects the photo's orientation. The camera and shutter hidden by
        /// TakePhotoCommand are shown again, and an error toast states the expected orientation:
        /// vertical for passports and horizontal for every other document type.
        /// </summary>
        private async Task ExecuteInvalidOrientationCommandAsync()
        {
            IsCameraVisible = true;
            TakePhotoButtonVisible = true;

            if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport)
            {
                await AppToastService.ShowToast(TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_camera_warning_vertical),
                    AnalyticsComponentName,
                    MileFen.Core.Enums.ToastState.Error);
            }
            else
            {
                await AppToastService.ShowToast(TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_camera_warning_horizontal),
                    AnalyticsComponentName,
                    MileFen.Core.Enums.ToastState.Error);
            }
        }
    }
}
