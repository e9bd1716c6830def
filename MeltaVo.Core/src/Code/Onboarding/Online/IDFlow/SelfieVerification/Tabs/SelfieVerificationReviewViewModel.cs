/*
 * Shows the selfie review tab: it displays the front-side document image and the captured selfie
 * side by side, then uploads the selfie and submits the step. On appearance it takes the image
 * paths from static properties of SelfieVerificationTabBarViewModel, preferring the cropped
 * front-side path, and keeps a blocking loader up until the view reports that the images have
 * loaded. Approving checks the selfie size against the shared FileRequirement. It compresses a
 * file that is too large, rejects one that is too small, then uploads the file as PNG through
 * IOnboardingService. A successful upload triggers SubmitIdentificationStepAsync, and a successful
 * submit publishes a next-step message. Retry publishes a previous-step message instead.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Streams;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    public class SelfieVerificationReviewViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;

        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        #region Fields
        
        private string _bodyText;
        private string _exampleText;
        private string _takenPhotoText;
        private string _filePathPhotoFrontsideDocument;
        private string _filePathSelfie;
        private bool _showBlockingLoader;

        #endregion

        #region Text labels
        
        /// <summary>
        /// These label texts are formatted each time they are read. They are reused by both the
        /// local size checks and the upload result handling.
        /// </summary>
        private string _imageSizeTooSmallText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_filetoosmall_label, TextType.Label);
        
        private string _imageSizeTooLargeText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_filetoobig_label, TextType.Label);
        
        private string _invalidMimeTypeText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_invalidmimetype_label, TextType.Label);

        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
            ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default)
            : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default);
        
        #endregion

        #region Properties
        
        /// <summary>
        /// A static field hiding the base member. GetAnalyticsComponentName returns it so the base
        /// class reports this screen.
        /// </summary>
        public new static string AnalyticsComponentName = ScreenAnalytics.SelfieVerificationReview;
        public string BodyText
        {
            get { return _bodyText; }
            set { this.SetProperty(ref _bodyText, value); }
        }
        public string ExampleText
        {
            get { return _exampleText; }
            set { this.SetProperty(ref _exampleText, value); }
        }
        public string TakenPhotoText
        {
            get { return _takenPhotoText; }
            set { this.SetProperty(ref _takenPhotoText, value); }
        }
        /// <summary>
        /// Both path setters raise PropertyChanged on every assignment, so the view reloads the
        /// image even when the same path is set again.
        /// </summary>
        public string FilePathPhotoFrontsideDocument
        {
            get { return _filePathPhotoFrontsideDocument; }
            set
            {
                _filePathPhotoFrontsideDocument = value;
                RaisePropertyChanged(nameof(FilePathPhotoFrontsideDocument));
            }
        }
        public string FilePathSelfie
        {
            get { return _filePathSelfie; }
            set
            {
                _filePathSelfie = value;
                RaisePropertyChanged(nameof(FilePathSelfie));
            }
        }
        
        /// <summary>
        /// Also used as a busy indicator during approve. It stays on from the approve click until
        /// an error path, or the submit callback, turns it off.
        /// </summary>
        public bool ShowBlockingLoader
        {
            get { return _showBlockingLoader; }
            set { this.SetProperty(ref _showBlockingLoader, value); }
        }
        
        public string ButtonRetryText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_review_button_no, TextType.Action);
        
        public string ButtonApproveText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_review_button_yes, TextType.Action);
        
        /// <summary>
        /// Each read builds a new command instance around the handler.
        /// </summary>
        public IMvxAsyncCommand ButtonRetryClickedCommand =>
            new MvxAsyncCommand(ExecuteButtonRetryClickedCommandAsync);
        
        public IMvxAsyncCommand ButtonApproveClickedCommand =>
            new MvxAsyncCommand(ExecuteButtonApproveClickedCommandAsync);

        public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand =>
            new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync);

        public IMvxAsyncCommand AttachmentLoadedCorrectCommand =>
            new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync);
        #endregion

        public SelfieVerificationReviewViewModel(
            IMvxMessenger mvxMessenger,
            IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        /// <summary>
        /// The paths are re-read from shared static state on every appearance, so a new selfie
        /// taken after a retry is picked up here.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();

            ExampleText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_review_example, TextType.Label);
            TakenPhotoText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_review_photo, TextType.Label);
            
            BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_review_body, TextType.Body, _documentTypeText);
            
            // Turned on before the paths are assigned. It is cleared when the view invokes
            // AttachmentLoadedCorrectCommand or ErrorOccuredWhileShowingAttachmentCommand.
            ShowBlockingLoader = true;

            // Same choice as the explanation tab: the cropped front side if a non-empty path
            // exists, otherwise the raw one.
            if (!string.IsNullOrEmpty(SelfieVerificationTabBarViewModel.CroppedFrontsidePhotoFilePath))
            {
                FilePathPhotoFrontsideDocument = SelfieVerificationTabBarViewModel.CroppedFrontsidePhotoFilePath;
            }
            else
            {
                FilePathPhotoFrontsideDocument = SelfieVerificationTabBarViewModel.FrontsidePhotoFilePath;
            }

            FilePathSelfie = SelfieVerificationTabBarViewModel.SelfiePhotoFilePath;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        #region Page Commands
        private Task AttachmentLoadedCorrectCommandAsync()
        {
            ShowBlockingLoader = false;
            return Task.CompletedTask;
        }

        private async Task ErrorOccuredWhileShowingAttachmentCommandAsync()
        {
            ShowBlockingLoader = false;
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ErrorOccuredWhileShowingAttachmentCommandAsync));
        }
        
        /// <summary>
        /// Size checks use strict comparisons, so a file exactly at MinSize or MaxSize passes. For
        /// example, with MaxSize 5,000,000 and MinSize 50,000, a 6,000,000-byte selfie goes to
        /// CompressImage, a 10,000-byte selfie gets the too-small toast, and a 5,000,000-byte
        /// selfie is uploaded as it is. With no FileRequirement the checks are skipped and the file
        /// is uploaded directly.
        /// </summary>
        private async Task ExecuteButtonApproveClickedCommandAsync()
        {
            ShowBlockingLoader = true;
            
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "3.4", AnalyticsEvents.value_step_flow_name_selfie_verification);
            
            //File cache is not allowed we need to check the fileRequirements, and check if the file is in between the minimum and maximum sizes
            //It is totally possible that a file is way to large and we must resize it
            if (SelfieVerificationTabBarViewModel.FileRequirement != null)
            {
                var fileRequirement = SelfieVerificationTabBarViewModel.FileRequirement;
                var fileSize = await OnlineOnboardingFileCacheUtils.GetFileSizeInBytes(FilePathSelfie);
                //File is greater then maximum size, so we MUST compress the file, or else the back end will reject it
                if (fileSize > fileRequirement.MaxSize)
                {
                    // CompressImage performs the upload itself when it succeeds, so this path
                    // returns instead of falling through to UploadImage.
                    await CompressImage(fileRequirement);
                    return;
                }

                //File is smaller then minimum required file size, show an error to the user
                if (fileSize < fileRequirement.MinSize)
                {
                    ShowBlockingLoader = false;
                
                    await AppToastService.ShowToast(_imageSizeTooSmallText, AnalyticsComponentName, ToastState.Negative);
                
                    return;
                }
            }
            
            await UploadImage();
        }
        
        /// <summary>
        /// Succeeds only when the result is SuccessfullyCompressedIfNeeded, a stream is returned,
        /// and caching that stream gives a non-empty path. Every other outcome clears the loader
        /// and shows the too-large toast.
        /// </summary>
        private async Task CompressImage(IdentificationFileRequirement identificationFileRequirement)
        {
            //Should never happen, but we need to check anyways
            if (identificationFileRequirement == null)
            {
                ShowBlockingLoader = false;
                await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, ToastState.Negative);
                return;
            }
            
            //Otherwise start compressing the image
            SendAnalytics(AnalyticsEvents.event_auto_photo_compressed);
            
            //Compress the file
            var imageResizeResult = FileSizeUtils.CompressImage(FilePathSelfie, identificationFileRequirement.MaxSize);
            if (imageResizeResult.Result == FileSizeUtils.ImageResizeResult.SuccessfullyCompressedIfNeeded && imageResizeResult.CompressedMemoryStream != null)
            {
                //Store the compressed image to cache
                var filePathCompressedImage = await OnlineOnboardingFileCacheUtils.GetFilePathForStream(imageResizeResult.CompressedMemoryStream, "compressedselfie.png");
                if (!string.IsNullOrEmpty(filePathCompressedImage))
                {
                    //Overwrite the Selfie filepath with the compressed one
                    _filePathSelfie = filePathCompressedImage;
                    
                    await UploadImage();
                    
                    return;
                }
            }
                    
            //Something went wrong while compressing, we stop here
            ShowBlockingLoader = false;
            await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, ToastState.Negative);
        }
        
        /// <summary>
        /// The GUID ties the progress stream to this upload and is passed back to both callbacks.
        /// Any exception in this block, such as the file failing to open, is logged by stack trace,
        /// clears the loader, and shows a general error toast.
        /// </summary>
        private async Task UploadImage()
        {
            try
            {
                string temporaryUploadingId = Guid.NewGuid().ToString();
                
                //We remove the CacheProgressStream because we want the files to be deleted
                var fileName = Path.GetFileName(FilePathSelfie);
                // The file stream is disposed once the awaited upload call returns.
                using (FileStream fileStream = File.OpenRead(FilePathSelfie))
                {
                    var fileInputStream = new ProgressStream(fileStream, temporaryUploadingId);
        
                    await _onboardingService.UploadIdentificationFileAsync(IdentificationFileType.Selfie, temporaryUploadingId, fileInputStream, fileName, "image/png", OnUploadIdentificationFileSuccess, OnUploadIdentificationFileFailure);
                }
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace(nameof(SelfieVerificationReviewViewModel), ex.StackTrace);

                ShowBlockingLoader = false;
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(UploadImage));
            }
        }
        
        private Task ExecuteButtonRetryClickedCommandAsync()
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.PreviousStep
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called with any upload result, not only Success. Only Success keeps the loader on and
        /// goes on to submit the step. Each other result clears the loader and maps to its own
        /// toast, with a general error toast for values not listed.
        /// </summary>
        private async Task OnUploadIdentificationFileSuccess(UploadIdentificationFileResult uploadIdentificationFileResult, string temporaryUploadingId)
        {
            if (uploadIdentificationFileResult == UploadIdentificationFileResult.Success)
            {
                await _onboardingService.SubmitIdentificationStepAsync(IdentificationSubmitType.UploadSelfie, OnSubmitIdentificationStepSuccess, OnSubmitIdentificationStepFailure);
            }
            else
            {
                ShowBlockingLoader = false;
                
                if (uploadIdentificationFileResult == UploadIdentificationFileResult.FileTooSmall)
                {
                    await AppToastService.ShowToast(_imageSizeTooSmallText, AnalyticsComponentName, ToastState.Negative);
                }
                else if (uploadIdentificationFileResult == UploadIdentificationFileResult.FileTooLarge)
                {
                    await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, ToastState.Negative);
                }
                else if (uploadIdentificationFileResult == UploadIdentificationFileResult.InvalidMimeType)
                {
                    await AppToastService.ShowToast(_invalidMimeTypeText, AnalyticsComponentName, ToastState.Negative);
                }            
                else
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnUploadIdentificationFileSuccess));
                }
            }
        }
        
        /// <summary>
        /// The loader is cleared first, then the service error handling runs on the main thread.
        /// </summary>
        private async Task OnUploadIdentificationFileFailure(ServiceStatus serviceStatus, string temporaryUploadingId)
        {
            ShowBlockingLoader = false;
            
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.UploadIdentificationFileAsync));
            }, true);
        }

        
        /// <summary>
        /// Runs at the end of a successful approve chain (size check, optional compression, upload,
        /// submit). Navigation happens only when the submit result is Success; any other result
        /// shows a general error toast.
        /// </summary>
        private async Task OnSubmitIdentificationStepSuccess(IdentificationSubmitResultData identificationSubmitResultData)
        {
            ShowBlockingLoader = false;
            
            if (identificationSubmitResultData.IdentificationSubmitResult == IdentificationSubmitResult.Success)
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep
                });
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitIdentificationStepSuccess));
            }
        }

        /// <summary>
        /// Same pattern as the upload failure handler, with the method name of the submit call
        /// passed to the error handling service.
        /// </summary>
        private async Task OnSubmitIdentificationStepFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.SubmitIdentificationStepAsync));
            }, true);
        }
        #endregion
    }
}
