/*
 * Shows the second selfie-explanation tab: it loads the front side of the chosen identification
 * document from the onboarding service and lets the user move on to the camera step. When the tab
 * appears it formats the body text and, if no front-side image path is known yet, shows a blocking
 * loader and requests the front file. The success callback caches the image, tries to crop it to
 * its left half, and stores both paths in static properties of SelfieVerificationTabBarViewModel,
 * where the review tab reads them. The view then reports through two commands whether it could
 * display the image, and that clears the loader. The button asks for camera permission, checks
 * that capture is supported, and publishes a next-step navigation message.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Media;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ImageService;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    public class SelfieVerificationExplanationPartTwoViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IPermissionsService _permissionsService;
        
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IImageService _imageService;

        #region Fields

        private string _bodyText;
        private string _filePathPhotoFrontsideDocument;
        private bool _showBlockingLoader;

        #endregion

        /// <summary>
        /// Re-evaluated on every read: the passport text when the statically chosen document type
        /// is Passport, and the identity-card text for any other value.
        /// </summary>
        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
            ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default)
            : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default);
        
        /// <summary>
        /// Hides the base member with `new`; GetAnalyticsComponentName below returns it, so
        /// base-class code gets this tab's screen name.
        /// </summary>
        public new static string AnalyticsComponentName => ScreenAnalytics.SelfieVerificationExplanationPartTwo;
        public string BodyText
        {
            get { return _bodyText; }
            set { this.SetProperty(ref _bodyText, value); }
        }
        
        /// <summary>
        /// Unlike the SetProperty-backed properties, this setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public string FilePathPhotoFrontsideDocument
        {
            get { return _filePathPhotoFrontsideDocument; }
            set
            {
                _filePathPhotoFrontsideDocument = value; 
                RaisePropertyChanged(() => FilePathPhotoFrontsideDocument);
            }
        }
        
        /// <summary>
        /// Set to true before the front file is requested. It is cleared only by the
        /// attachment-loaded or attachment-error command, or by the fetch failure callback. A
        /// successful fetch leaves it on until the view reports on the image.
        /// </summary>
        public bool ShowBlockingLoader
        {
            get { return _showBlockingLoader; }
            set { this.SetProperty(ref _showBlockingLoader, value); }
        }
        
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_two_button, TextType.Action);

        /// <summary>
        /// Each read of these properties builds a new command instance around the handler.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand =>
            new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

        /// <summary>
        /// Invoked by the view when it cannot display the image at FilePathPhotoFrontsideDocument.
        /// </summary>
        public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand =>
            new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync);

        public IMvxAsyncCommand AttachmentLoadedCorrectCommand =>
            new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync);

        public SelfieVerificationExplanationPartTwoViewModel(
            IMvxMessenger mvxMessenger,
            IPermissionsService permissionsService,
            IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IImageService imageService)
        {
            _mvxMessenger = mvxMessenger;
            _permissionsService = permissionsService;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _imageService = imageService;
        }

        /// <summary>
        /// Runs on every appearance of the tab. The body text is rebuilt each time, but the file
        /// fetch is skipped once a front-side path has been set.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();
            
            BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_two_body, TextType.Body, _documentTypeText);

            // After a successful fetch the path is non-null, so returning to this tab does not
            // download again. If the path ends up null, the next appearance fetches once more.
            if (FilePathPhotoFrontsideDocument is null)
            {   
                ShowBlockingLoader = true;
                // The call is not awaited. The result arrives through the two callbacks: one with
                // the file bytes, one with a ServiceStatus.
                _onboardingService.GetIdentificationFileDataAsync(
                    IdentificationFileType.Front,
                    OnGetIdentificationFileDataSuccess,
                    OnGetIdentificationFileDataFailure);
            }
        }

        /// <summary>
        /// Writes the raw bytes to the cache first, so the uncropped path is always stored even if
        /// cropping fails.
        /// </summary>
        private async Task OnGetIdentificationFileDataSuccess(byte[] fileInBytes) {
            //Save raw frontside photo
            var filePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(fileInBytes, "voorkant.png");
            // Static shared state, read later by SelfieVerificationReviewViewModel when it picks
            // which front-side image to show.
            SelfieVerificationTabBarViewModel.FrontsidePhotoFilePath = filePath;
            
            //Unfortunately we need to save a cropped version of the frontside photo
            //As the front camera seems to only take photo's containing both the face and document if they are horizontally next to each other
            //And we need to verify the file is a passport or identificationcard by checking the mrz field
            //So we first need to split the image in to two files, one with just the left part, and one with just the right part of the image
            string croppedFilePath = null;
            // A null result means no cropped copy is written, and croppedFilePath stays null.
            var croppedFileInBytes = await _imageService.CropImageToLeftHalf(filePath);
            if (croppedFileInBytes != null) {
                croppedFilePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(croppedFileInBytes, "voorkantcropped.png");
            }
            
            //If we have a cropped file path we must use that one
            if (!string.IsNullOrEmpty(croppedFilePath))
            {
                // The cropped path is stored only when it exists. The review tab makes the same
                // choice: cropped first, then raw.
                SelfieVerificationTabBarViewModel.CroppedFrontsidePhotoFilePath = croppedFilePath;

                FilePathPhotoFrontsideDocument = SelfieVerificationTabBarViewModel.CroppedFrontsidePhotoFilePath;
            }
            else
            {
                // Fallback when cropping or caching the cropped bytes gave no path.
                FilePathPhotoFrontsideDocument = SelfieVerificationTabBarViewModel.FrontsidePhotoFilePath;
            }
        }

        /// <summary>
        /// The loader is cleared before the error handling, so the screen is not left blocked while
        /// the error is shown.
        /// </summary>
        private async Task OnGetIdentificationFileDataFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            
            // The error handling service is run on the main thread, because the callback may
            // arrive on another thread.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.GetIdentificationFileDataAsync));
            }, true);
        }
        
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task ExecuteButtonClickedCommandAsync()
        {
            return RequestPermissionsForCameraAndNavigate();
        }
        
        /// <summary>
        /// The image has rendered, so the loader started in TabAppeared can be removed.
        /// </summary>
        private Task AttachmentLoadedCorrectCommandAsync()
        {
            ShowBlockingLoader = false;
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Removes the loader and shows a general error toast tagged with this screen and the
        /// handler name.
        /// </summary>
        private async Task ErrorOccuredWhileShowingAttachmentCommandAsync()
        {
            ShowBlockingLoader = false;
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ErrorOccuredWhileShowingAttachmentCommandAsync));
        }

        /// <summary>
        /// Sends the analytics step first, then the permission request, then the capture-support
        /// check. Navigation happens only if both checks pass.
        /// </summary>
        private async Task RequestPermissionsForCameraAndNavigate()
        {
            // The step label and flow name go to analytics as given.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "3.2", AnalyticsEvents.value_step_flow_name_selfie_verification);
            
            var permissionsStatuses = await _permissionsService.RequestPermissionsAsync(new AppPermission[]
            {
                AppPermission.Camera
            },
            TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_permission_title, TextType.Title),
            TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_permission_body, TextType.Body, TextService.Format(Messages.Messages.main_app_name, TextType.Default)),
            TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_permission_button, TextType.Action));
        
            // If the returned dictionary has no Camera entry, the status stays Unknown, which the
            // next check treats the same as a refusal.
            var cameraPermissionStatus = AppPermissionStatus.Unknown;
            if (permissionsStatuses.ContainsKey(AppPermission.Camera))
            {
                cameraPermissionStatus = permissionsStatuses[AppPermission.Camera];
            }

            // Any status other than Granted (for example Denied or Unknown) shows a negative toast
            // and stops, so there is no navigation.
            if (cameraPermissionStatus != AppPermissionStatus.Granted)
            {
                await AppToastService.ShowToast(
                    TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_permission_notgranted, TextType.Default), 
                        AnalyticsComponentName, ToastState.Negative);
        
                return;
            }

            //Check if it's available
            if (!MediaPicker.IsCaptureSupported)
            {
                // Capture support is checked only after permission is granted. Devices without
                // camera capture get a toast and stay on this tab.
                await AppToastService.ShowToast(
                    TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_explain_camera_notsupported, TextType.Default),
                    AnalyticsComponentName, ToastState.Negative);
        
                return;
            }

            // The tab bar handles this message. Passing `this` identifies the sending tab.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
        }
    }
}
