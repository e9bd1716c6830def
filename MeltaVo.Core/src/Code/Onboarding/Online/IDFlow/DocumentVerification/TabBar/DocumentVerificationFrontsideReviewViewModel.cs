/*
 * Drives the review tab for the front-side photo of the identity document. It shows the captured
 * photo, and on approval it checks the photo's size against the front-side file requirement,
 * compresses a photo that is too large, uploads it, and then either moves on to the back-side step
 * or submits the identification step. A blocking loader is shown when the tab appears and clears
 * once the view reports that the image loaded or failed. Approval shows it again until an upload
 * callback, a submit callback or an error path clears it. The onboarding service reports outcomes
 * through success and failure callbacks rather than return values, so each callback hides the
 * loader and picks navigation or a toast. Navigation is requested by publishing tab navigation
 * messages on the messenger.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Streams;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System;
using System.IO;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationFrontsideReviewViewModel : BaseTabViewModel
    {
        public DocumentVerificationFrontsideReviewViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        #region Properties
        /// <summary>
        /// Expression-bodied, so the screen name is read from ScreenAnalytics on every access; it
        /// is also the component name given to every toast and analytics call in this class.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationFrontsideReview;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private string _imageResource;
        /// <summary>
        /// Path of the photo to upload; TabAppeared copies it from the tab bar's front-side path,
        /// and CompressImage replaces it with the path of the compressed copy.
        /// </summary>
        private string _filePathPhoto;
        private bool _showBlockingLoader;
        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default) : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default);
        private string _imageSizeTooSmallText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_filetoosmall_label, TextType.Label);
        private string _imageSizeTooLargeText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_filetoobig_label, TextType.Label);
        private string _invalidMimeTypeText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_invalidmimetype_label, TextType.Label);
        #endregion

        #region Declarations
        public string TakenPhotoText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_review_photo_label, TextType.Label); } }
        public string BodyText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_review_body, TextType.Body); } }
        public string ExampleText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_review_example_label, TextType.Title); } }
        public string ImageResource { get { return _imageResource; } set { SetProperty(ref _imageResource, value); } }
        /// <summary>
        /// Unlike SetProperty, this setter raises PropertyChanged even when the path is unchanged,
        /// so assigning the same path again on each TabAppeared still notifies the view.
        /// </summary>
        public string FilePathPhoto { get { return _filePathPhoto; } set { _filePathPhoto = value; RaisePropertyChanged(() => FilePathPhoto); } }
        public bool ShowBlockingLoader { get { return _showBlockingLoader; } set { SetProperty(ref _showBlockingLoader, value); } }
        public string ButtonRetryText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_review_button_no, TextType.Action); } }
        public string ButtonApproveText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_front_review_button_yes, TextType.Action); } }
        /// <summary>
        /// Each read builds a new MvxAsyncCommand around the handler, so the bound command object
        /// differs per access; all state lives in this view model's fields.
        /// </summary>
        public IMvxAsyncCommand ButtonRetryClickedCommand { get { return new MvxAsyncCommand(ExecuteButtonRetryClickedCommandAsync); } }
        public IMvxAsyncCommand ButtonApproveClickedCommand { get { return new MvxAsyncCommand(ExecuteButtonApproveClickedCommandAsync); } }
        /// <summary>
        /// Invoked by the view when the photo cannot be shown; this command and
        /// AttachmentLoadedCorrectCommand end the loading state that TabAppeared starts.
        /// </summary>
        public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand { get { return new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync); } }
        public IMvxAsyncCommand AttachmentLoadedCorrectCommand { get { return new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync); } }
        #endregion

        #region Overrides
        /// <summary>
        /// Runs on each appearance: it picks the example image by document type, shows the loader
        /// while the view loads the photo, and reloads the path from the tab bar, which replaces
        /// any compressed path left by an earlier approval.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();
            ImageResource = OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport ? "passport_review" : "id_review";
            ShowBlockingLoader = true;
            FilePathPhoto = DocumentVerificationTabBarViewModel.FrontsidePhotoFilePath;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        #region Functions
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
        /// Shows the loader, logs onboarding step 2.7, then checks the photo against each
        /// requirement of type Front. Example: a 6,000,000-byte photo with MaxSize 5,000,000 goes
        /// to CompressImage, and with MinSize 10,000 a 5,000-byte photo gets the too-small toast
        /// and is not uploaded. A photo within limits, a null requirement list, or a list with no
        /// Front entry falls through to UploadImage.
        /// </summary>
        private async Task ExecuteButtonApproveClickedCommandAsync()
        {
            ShowBlockingLoader = true;

            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.7", AnalyticsEvents.value_step_flow_name_document_verification);
            if (DocumentVerificationTabBarViewModel.FileRequirements != null)
            {
                foreach (var fileRequirement in DocumentVerificationTabBarViewModel.FileRequirements)
                {
                    if (fileRequirement.IdentificationFileType == IdentificationFileType.Front)
                    {
                        // check image size and compress if needed
                        var fileSize = await OnlineOnboardingFileCacheUtils.GetFileSizeInBytes(FilePathPhoto);
                        if (fileSize > fileRequirement.MaxSize)
                        {
                            await CompressImage(fileRequirement);
                            // CompressImage uploads by itself on success, so returning here keeps
                            // the same photo from being uploaded twice.
                            return;
                        }
                        else if (fileSize < fileRequirement.MinSize)
                        {
                            ShowBlockingLoader = false;
                            await AppToastService.ShowToast(_imageSizeTooSmallText, AnalyticsComponentName, MileFen.Core.Enums.ToastState.Warning, MileFen.Core.Enums.ToastDuration.Long, nameof(ExecuteButtonApproveClickedCommandAsync));
                            return;
                        }
                    }
                }
            }

            await UploadImage();
        }

        /// <summary>
        /// Compresses the photo to fit MaxSize, saves the result to a cache file and uploads that
        /// file; if any step fails, it hides the loader and shows the too-large toast. A null
        /// requirement gets the same toast without any compression attempt.
        /// </summary>
        private async Task CompressImage(IdentificationFileRequirement identificationFileRequirement)
        {
            if (identificationFileRequirement == null)
            {
                ShowBlockingLoader = false;
                await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, MileFen.Core.Enums.ToastState.Warning, MileFen.Core.Enums.ToastDuration.Long, nameof(CompressImage));
                return;
            }

            // The compression analytics event is sent before compressing, so it is logged even
            // when compression then fails.
            SendAnalytics(AnalyticsEvents.event_auto_photo_compressed);

            // compress file if possible
            var imageResizeResult = FileSizeUtils.CompressImage(FilePathPhoto, identificationFileRequirement.MaxSize);
            // Both conditions must hold: the success result must also come with a stream before
            // anything is saved.
            if (imageResizeResult.Result == FileSizeUtils.ImageResizeResult.SuccessfullyCompressedIfNeeded && imageResizeResult.CompressedMemoryStream != null)
            {
                // upload file from memory
                var filePathCompressedImage = await OnlineOnboardingFileCacheUtils.GetFilePathForStream(imageResizeResult.CompressedMemoryStream, "compressedvoorkant.png");
                if (!string.IsNullOrEmpty(filePathCompressedImage))
                {
                    // Assigns the backing field directly, so no PropertyChanged is raised and the
                    // view keeps its current path, while UploadImage, which reads FilePathPhoto,
                    // sends the compressed file.
                    _filePathPhoto = filePathCompressedImage;
                    await UploadImage();
                    return;
                }
            }

            // show error message
            ShowBlockingLoader = false;
            await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, MileFen.Core.Enums.ToastState.Warning, MileFen.Core.Enums.ToastDuration.Long, nameof(CompressImage));
        }

        /// <summary>
        /// Streams the file at FilePathPhoto to the service as the front side; the outcome arrives
        /// through the two callbacks passed in, not through the awaited task.
        /// </summary>
        private async Task UploadImage()
        {
            try
            {
                // A fresh id for each attempt, passed to both the progress wrapper and the upload
                // call so that progress reports can be matched to this upload.
                var temporaryUploadingId = Guid.NewGuid().ToString();
                var filename = Path.GetFileName(FilePathPhoto);

                // The using block disposes the file stream once the awaited upload call returns,
                // so the service has to finish reading it within that call.
                using (var inputStream = File.OpenRead(FilePathPhoto))
                {
                    var progressStream = new ProgressStream(inputStream, temporaryUploadingId); // file input stream
                    // The content type passed is fixed at image/png for both the original and the
                    // compressed file.
                    await _onboardingService.UploadIdentificationFileAsync(IdentificationFileType.Front, temporaryUploadingId, progressStream, filename, "image/png", OnUploadIdentificationFileSuccess, OnUploadIdentificationFileFailure);
                }
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace(nameof(DocumentVerificationFrontsideReviewViewModel), ex.StackTrace);
                ShowBlockingLoader = false;
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(UploadImage));
            }
        }

        /// <summary>
        /// Receives every upload result, not only successes, and maps each one: Success advances or
        /// submits, the size and mime-type rejections get their own warning toasts, and any other
        /// result gets the general error toast. The second argument is ignored.
        /// </summary>
        private async Task OnUploadIdentificationFileSuccess(UploadIdentificationFileResult uploadIdentificationFileResult, string _)
        {
            ShowBlockingLoader = false;
            if (uploadIdentificationFileResult == UploadIdentificationFileResult.Success)
            {
                // When a back side is still required the tab bar moves on to it; otherwise the
                // front was the last file and the identification step is submitted straight away.
                if (DocumentVerificationTabBarViewModel.IsNeeded(IdentificationFileType.Back))
                {
                    _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
                }
                else
                {
                    // The loader was already hidden at the top of this callback, so the submit
                    // request runs without it.
                    await _onboardingService.SubmitIdentificationStepAsync(IdentificationSubmitType.UploadIdentityDocument, OnSubmitIdentificationStepSuccess, OnSubmitIdentificationStepFailure);
                }
            }
            else if (uploadIdentificationFileResult == UploadIdentificationFileResult.FileTooSmall)
            {
                await AppToastService.ShowToast(_imageSizeTooSmallText, AnalyticsComponentName, MileFen.Core.Enums.ToastState.Warning, MileFen.Core.Enums.ToastDuration.Long, nameof(OnUploadIdentificationFileSuccess));
            }
            else if (uploadIdentificationFileResult == UploadIdentificationFileResult.FileTooLarge)
            {
                await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, MileFen.Core.Enums.ToastState.Warning, MileFen.Core.Enums.ToastDuration.Long, nameof(OnUploadIdentificationFileSuccess));
            }
            else if (uploadIdentificationFileResult == UploadIdentificationFileResult.InvalidMimeType)
            {
                await AppToastService.ShowToast(_invalidMimeTypeText, AnalyticsComponentName, MileFen.Core.Enums.ToastState.Warning, MileFen.Core.Enums.ToastDuration.Long, nameof(OnUploadIdentificationFileSuccess));
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnUploadIdentificationFileSuccess));
            }
        }

        /// <summary>
        /// Called when the submit request completes; only a Success result advances, and any other
        /// result gets the general error toast.
        /// </summary>
        private async Task OnSubmitIdentificationStepSuccess(IdentificationSubmitResultData identificationSubmitResultData)
        {
            ShowBlockingLoader = false;
            if (identificationSubmitResultData.IdentificationSubmitResult == IdentificationSubmitResult.Success)
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitIdentificationStepSuccess));
            }
        }

        private async Task OnSubmitIdentificationStepFailure(MeltaVo.Core.Services.ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            // The error handler runs through InvokeOnMainThreadAsync, so any UI it shows is raised
            // on the main thread.
            await InvokeOnMainThreadAsync(async () => { await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.SubmitIdentificationStepAsync)); }, true);
        }

        private async Task OnUploadIdentificationFileFailure(MeltaVo.Core.Services.ServiceStatus serviceStatus, string _)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () => { await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.UploadIdentificationFileAsync)); }, true);
        }

        /// <summary>
        /// Retry only publishes a PreviousStep navigation message; no file is removed or uploaded
        /// here.
        /// </summary>
        private Task ExecuteButtonRetryClickedCommandAsync()
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.PreviousStep });
            return Task.CompletedTask;
        }
        #endregion
    }
}
