/*
 * Drives the review tab for the back-side photo: it shows the photo left by the camera tab beside
 * an example image and lets the user retry or approve. The blocking loader is turned on when the
 * tab appears and on approve. It is cleared by the view's attachment-loaded or attachment-error
 * command, a size or upload error toast, a failed service call, or the submit result. Approve
 * checks the file size against the Back file requirements, compresses an oversize file and uploads
 * it as PNG. A successful upload submits the identification step, and a successful submit
 * publishes NextStep; retry publishes PreviousStep.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Streams;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationBacksideReviewViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private string? _imageResource;
        private string? _filePathPhoto;
        private bool _showBlockingLoader;

        public static new string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationBacksideReview;

        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
            ? TextService.Format(Messages.Messages.onboarding_online_identification_passport_text)
            : TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text);

        /// <summary>
        /// These error texts are formatted on each read and shown as toasts by the size checks and
        /// the upload result handling.
        /// </summary>
        private string _imageSizeTooSmallText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_filetoosmall_label, TextType.Label);

        private string _imageSizeTooLargeText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_filetoobig_label, TextType.Label);

        private string _invalidMimeTypeText => TextService.Format(Messages.Messages.onboarding_online_identification_filerequirement_error_invalidmimetype_label, TextType.Label);

        public string TakenPhotoText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_review_photo_label, TextType.Label);

        public string? BodyText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_review_body, TextType.Body);

        public string? ExampleText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_review_example_label, TextType.Title);

        public string? ImageResource
        {
            get => _imageResource;
            set => SetProperty(ref _imageResource, value);
        }

        /// <summary>
        /// Unlike the other properties, this setter raises the change even when the value is the
        /// same, so re-entering the tab with an unchanged path still notifies the view.
        /// </summary>
        public string? FilePathPhoto
        {
            get => _filePathPhoto;
            set
            {
                _filePathPhoto = value;
                RaisePropertyChanged(() => FilePathPhoto);
            }
        }

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set => SetProperty(ref _showBlockingLoader, value);
        }

        public string? ButtonRetryText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_review_button_no, TextType.Action);

        public string? ButtonApproveText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_back_review_button_yes, TextType.Action);

        /// <summary>
        /// Each read builds a new command. The last two let the view report whether the photo at
        /// FilePathPhoto could be shown.
        /// </summary>
        public IMvxAsyncCommand ButtonRetryClickedCommand => new MvxAsyncCommand(ExecuteButtonRetryClickedCommandAsync);

        public IMvxAsyncCommand ButtonApproveClickedCommand => new MvxAsyncCommand(ExecuteButtonApproveClickedCommandAsync);

        public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand => new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync);

        public IMvxAsyncCommand AttachmentLoadedCorrectCommand => new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync);

        // Constructor
        public DocumentVerificationBacksideReviewViewModel(
            IMvxMessenger mvxMessenger,
            IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        /// <summary>
        /// The loader is turned on before the path is assigned. It stays on until the view calls
        /// AttachmentLoadedCorrectCommand or ErrorOccuredWhileShowingAttachmentCommand.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();

            ImageResource = OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport
                ? "paspoort_achterkant"
                : "identiteitskaart_achterkant";

            ShowBlockingLoader = true;

            // Reads the path the camera tab stored statically; that file is what Approve measures
            // and uploads.
            FilePathPhoto = DocumentVerificationTabBarViewModel.BacksidePhotoFilePath;
        }
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task AttachmentLoadedCorrectCommandAsync()
        {
            ShowBlockingLoader = false;

            return Task.CompletedTask;
        }

        private async Task ErrorOccuredWhileShowingAttachmentCommandAsync()
        {
            ShowBlockingLoader = false;

            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
        }

        /// <summary>
        /// The loader stays on through compression, upload and submit; each branch that ends the
        /// flow early turns it off.
        /// </summary>
        private async Task ExecuteButtonApproveClickedCommandAsync()
        {
            ShowBlockingLoader = true;

            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.10", AnalyticsEvents.value_step_flow_name_document_verification);

            // With no requirement list, or no entry of type Back, the file goes straight to upload
            // without size checks.
            if (DocumentVerificationTabBarViewModel.FileRequirements != null)
            {
                foreach (IdentificationFileRequirement fileRequirement in DocumentVerificationTabBarViewModel.FileRequirements)
                {
                    if (fileRequirement.IdentificationFileType == IdentificationFileType.Back)
                    {
                        // Size in bytes, compared directly with MinSize and MaxSize, so those
                        // limits are byte counts too.
                        int fileSize = await OnlineOnboardingFileCacheUtils.GetFileSizeInBytes(FilePathPhoto!);

                        // Example: with MaxSize 5,000,000, a 6,200,000-byte file goes to
                        // compression, which uploads by itself. This method then returns, so the
                        // MinSize check is never applied to the compressed file.
                        if (fileSize > fileRequirement.MaxSize)
                        {
                            await CompressImage(fileRequirement);
                            return;
                        }

                        // A too-small file is rejected outright with a toast, and nothing is
                        // uploaded.
                        if (fileSize < fileRequirement.MinSize)
                        {
                            ShowBlockingLoader = false;
                            await AppToastService.ShowToast(_imageSizeTooSmallText, AnalyticsComponentName, ToastState.Error);
                            return;
                        }
                    }
                }
            }

            await UploadImage();
        }

        /// <summary>
        /// Compresses the photo toward the requirement's MaxSize and uploads the result. Any
        /// failure along the way ends with the too-large toast and the loader off.
        /// </summary>
        private async Task CompressImage(IdentificationFileRequirement identificationFileRequirement)
        {
            if (identificationFileRequirement == null)
            {
                ShowBlockingLoader = false;
                await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, ToastState.Error);
                return;
            }

            // The analytics event is sent before compressing, whether or not compression then
            // succeeds.
            SendAnalytics(AnalyticsEvents.event_auto_photo_compressed);

            FileSizeUtils.CompressImageResult imageResizeResult =
                FileSizeUtils.CompressImage(FilePathPhoto!, identificationFileRequirement.MaxSize);

            if (imageResizeResult.Result == FileSizeUtils.ImageResizeResult.SuccessfullyCompressedIfNeeded && imageResizeResult.CompressedMemoryStream != null)
            {
                string? filePathCompressedImage = await OnlineOnboardingFileCacheUtils.GetFilePathForStream(imageResizeResult.CompressedMemoryStream, "compressedachterkant.png");

                if (!string.IsNullOrEmpty(filePathCompressedImage))
                {
                    // Assigns the backing field, so the upload below reads the compressed file
                    // without raising a property change for the view.
                    _filePathPhoto = filePathCompressedImage;

                    await UploadImage();
                    return;
                }
            }

            ShowBlockingLoader = false;

            await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, ToastState.Error);
        }

        /// <summary>
        /// Uploads FilePathPhoto; the outcome arrives through the success or failure callback. The
        /// catch handles only exceptions thrown here, such as a missing or unreadable file.
        /// </summary>
        private async Task UploadImage()
        {
            try
            {
                // A fresh id per attempt, given both to the ProgressStream and to the upload call,
                // which passes it back to the callbacks.
                string temporaryUploadingId = Guid.NewGuid().ToString();
                string fileName = Path.GetFileName(FilePathPhoto);

                // The file stream is disposed as soon as the awaited upload call returns, so all
                // reading of it must happen within that call.
                using (FileStream fileStream = File.OpenRead(FilePathPhoto!))
                {
                    var fileInputStream = new ProgressStream(fileStream, temporaryUploadingId);

                    // The MIME type is always sent as image/png, for the compressed file as well.
                    await _onboardingService.UploadIdentificationFileAsync(
                        IdentificationFileType.Back,
                        temporaryUploadingId,
                        fileInputStream,
                        fileName,
                        "image/png",
                        OnUploadIdentificationFileSuccess,
                        OnUploadIdentificationFileFailure);
                }
            }
            catch (Exception exception)
            {
                LogTrace.TaggedTrace(nameof(DocumentVerificationBacksideReviewViewModel), exception.StackTrace!);
                ShowBlockingLoader = false;

                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
        }

        /// <summary>
        /// Receives the service's verdict on the file. Only Success continues to the submit call
        /// and keeps the loader on. Every other result turns the loader off and maps to its own
        /// toast, falling back to the general error.
        /// </summary>
        private async Task OnUploadIdentificationFileSuccess(UploadIdentificationFileResult uploadIdentificationFileResult, string temporaryUploadingId)
        {
            if (uploadIdentificationFileResult == UploadIdentificationFileResult.Success)
            {
                await _onboardingService.SubmitIdentificationStepAsync(
                    IdentificationSubmitType.UploadIdentityDocument,
                    OnSubmitIdentificationStepSuccess,
                    OnSubmitIdentificationStepFailure);
            }
            else
            {
                ShowBlockingLoader = false;

                if (uploadIdentificationFileResult == UploadIdentificationFileResult.FileTooSmall)
                {
                    await AppToastService.ShowToast(_imageSizeTooSmallText, AnalyticsComponentName, ToastState.Error);
                }
                else if (uploadIdentificationFileResult == UploadIdentificationFileResult.FileTooLarge)
                {
                    await AppToastService.ShowToast(_imageSizeTooLargeText, AnalyticsComponentName, ToastState.Error);
                }
                else if (uploadIdentificationFileResult == UploadIdentificationFileResult.InvalidMimeType)
                {
                    await AppToastService.ShowToast(_invalidMimeTypeText, AnalyticsComponentName, ToastState.Error);
                }
                else
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
                }
            }
        }

        /// <summary>
        /// Handles a failed upload call rather than a rejected file: the loader is turned off and
        /// the status goes to the error handling service on the main thread, tagged with the upload
        /// method's name.
        /// </summary>
        private async Task OnUploadIdentificationFileFailure(ServiceStatus serviceStatus, string temporaryUploadingId)
        {
            ShowBlockingLoader = false;

            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.UploadIdentificationFileAsync));
            });
        }

        /// <summary>
        /// The submit call went through, but its result still decides the next step. Success moves
        /// the tab bar on; any other result shows the general error and leaves the user on this
        /// tab.
        /// </summary>
        private async Task OnSubmitIdentificationStepSuccess(IdentificationSubmitResultData identificationSubmitResultData)
        {
            ShowBlockingLoader = false;

            if (identificationSubmitResultData.IdentificationSubmitResult == IdentificationSubmitResult.Success)
            {
                _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep,
                });
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
        }

        /// <summary>
        /// Same handling as an upload failure, tagged with the submit method's name.
        /// </summary>
        private async Task OnSubmitIdentificationStepFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;

            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SubmitIdentificationStepAsync));
            });
        }

        /// <summary>
        /// Retry only publishes PreviousStep; no state in this view model is changed.
        /// </summary>
        private Task ExecuteButtonRetryClickedCommandAsync()
        {
            _mvxMessenger.Publish<OnlineOnboardingTabNavigationMessage>(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
            });

            return Task.CompletedTask;
        }
    }
}
