/*
 * Uploads a local file as an attachment to an expense declaration and tracks its progress in an
 * observable collection that the caller passes in. UploadFileForPath checks its inputs and adds a
 * new attachment on the main thread, or reuses one that is passed in. It then compresses images
 * toward MaxAllowedFileSize, rejects files that are still too large, and streams the file through
 * a ProgressStream to the expenses service. Progress events and the service's success and failure
 * callbacks find the attachment again by its TemporaryUploadingId, then update its state, error
 * text, document id and analytics. ExpensesMetadata must be set before uploading; without a
 * DeclarationId the method returns Error and leaves the collection untouched.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Streams;
using MeltaVo.Core.Code.Common.Utils;

using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.Common.ExpensesService;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

using Xamarin.Essentials;

namespace MeltaVo.Core.Code.Expenses.ExpensesSubmit
{
    public class ExpensesSubmitAttachmentsManager
    {
        /// <summary>
        /// Analytics event sent once per service callback, with the outcome (result type or service
        /// status) as its "override.label" value.
        /// </summary>
        private const string _analyticsFileUploaded = "expensessubmit.fileupload.complete";

        private readonly ITextService _textService;
        private readonly IExpensesService _expensesService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Shared with the caller, which supplies it; items are added and removed on the main
        /// thread, while item properties are changed on whatever thread runs the upload or
        /// callback.
        /// </summary>
        private readonly MvxObservableCollection<ExpensesAttachment> _attachments;

        /// <summary>
        /// Used only by the success callback, to show a toast when the attachment can't be found or
        /// the attachment limit is reached.
        /// </summary>
        private readonly Func<string, ToastState, Task> _doShowToastAsync;

        /// <summary>
        /// Looked up on every read, so the placeholder always shows the current metadata's
        /// MaxAllowedFileSize.
        /// </summary>
        private string _fileTooLargeText => string.Format(_textService.Get("expenses.submit.error.filetoolarge.label", TextType.Label), ExpensesMetadata?.MaxAllowedFileSize);
        private string _unsupportedFiletypeText => _textService.Get("expenses.submit.error.unsupportedfiletype.label", TextType.Label);
        private string _generalErrorText => _textService.Get("service.generalerror.label", TextType.Label);
        private string _maxAttachmentsReachedText => string.Format(_textService.Get("expenses.submit.error.maxattachments.label", TextType.Label), ExpensesMetadata?.MaxAllowedAttachments);

        /// <summary>
        /// Supplies DeclarationId, MaxAllowedFileSize and MaxAllowedAttachments; the upload path
        /// reads MaxAllowedFileSize without a null check, so set this first.
        /// </summary>
        public ExpensesMetadata ExpensesMetadata { get; set; }

        public ExpensesSubmitAttachmentsManager(MvxObservableCollection<ExpensesAttachment> attachments, Func<string, ToastState, Task> doShowToastAsync)
        {
            _attachments = attachments ?? throw new ArgumentNullException(nameof(attachments));
            _doShowToastAsync = doShowToastAsync;

            _textService = DependencyUtils.Resolve<ITextService>();
            _expensesService = DependencyUtils.Resolve<IExpensesService>();
            _analyticsService = DependencyUtils.Resolve<IAnalyticsService>();
            _serviceErrorHandlingService = DependencyUtils.Resolve<IServiceErrorHandlingService>();
        }

        /// <summary>
        /// The returned value only says whether the service call completed without throwing; the
        /// server's verdict (Done, Failed, removal) reaches the attachment later through
        /// OnUploadAttachmentSuccess or OnUploadAttachmentFailure.
        /// </summary>
        public async Task<UploadExpensesAttachmentResult> UploadFileForPath(string fileName, string mimeType, string filePath, ExpensesAttachment existingFailedExpensesAttachment = null)
        {
            // Any empty argument or missing declaration id returns Error before an attachment is
            // created or added.
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(ExpensesMetadata?.DeclarationId) || string.IsNullOrEmpty(filePath))
            {
                return UploadExpensesAttachmentResult.Error;
            }

            if (!File.Exists(filePath))
            {
                return UploadExpensesAttachmentResult.Error;
            }

            // A passed-in attachment is used as it is: it is not added again, its state and id are
            // not reset, and the upload reads its own FilePath rather than filePath.
            var expensesAttachmentToUpload = existingFailedExpensesAttachment;
            if (expensesAttachmentToUpload == null)
            {
                // A fresh GUID becomes the key that progress events and service callbacks use to
                // find this item, and each attachment gets its own cancellation source.
                expensesAttachmentToUpload = new ExpensesAttachment
                {
                    FileName = fileName,
                    FileType = mimeType,
                    State = UploadItemState.Uploading,
                    TemporaryUploadingId = Guid.NewGuid().ToString(),
                    FilePath = filePath,
                    DeclarationId = ExpensesMetadata?.DeclarationId,
                    UploadCancellationTokenSource = new System.Threading.CancellationTokenSource()

                };

                await MainThread.InvokeOnMainThreadAsync(() => { _attachments.Add(expensesAttachmentToUpload); });
            }

            // Only image MIME types are compressed; every other type goes straight to the size
            // check below.
            if (mimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
            {
                var imageResizeResult = FileSizeUtils.CompressImage(expensesAttachmentToUpload.FilePath, ExpensesMetadata.MaxAllowedFileSize);
                // An image that cannot be shrunk under the limit stays in the list, marked Failed
                // with the size message.
                if (imageResizeResult.Result == FileSizeUtils.ImageResizeResult.TooLargeToCompress)
                {
                    expensesAttachmentToUpload.FeedbackErrorText = _fileTooLargeText;
                    expensesAttachmentToUpload.State = UploadItemState.Failed;

                    return UploadExpensesAttachmentResult.FileTooLarge;
                }

                // The compressed bytes are cached and FilePath is switched to that copy, so both
                // the size check and the upload read the smaller file; with no stream, the
                // original path is kept.
                if (imageResizeResult.Result == FileSizeUtils.ImageResizeResult.SuccessfullyCompressedIfNeeded && imageResizeResult.CompressedMemoryStream != null)
                {
                    // Temporarily cache the compressed file:
                    expensesAttachmentToUpload.FilePath = await ExpensesAttachmentCacheUtils.StoreFileInCacheAsync(imageResizeResult.CompressedMemoryStream.ToArray(), expensesAttachmentToUpload.FileName);
                }
            }

            // Applies to every type, including images after compression, so a non-image over the
            // limit fails here without any upload.
            if (FileSizeUtils.IsFileSizeTooLarge(expensesAttachmentToUpload.FilePath, ExpensesMetadata.MaxAllowedFileSize))
            {
                expensesAttachmentToUpload.FeedbackErrorText = _fileTooLargeText;
                expensesAttachmentToUpload.State = UploadItemState.Failed;
                return UploadExpensesAttachmentResult.FileTooLarge;
            }

            var result = UploadExpensesAttachmentResult.Success;
            // The path checked here may be the cached copy, so it is checked again; if it is
            // missing, the attachment is removed from the list and Error is returned.
            if (File.Exists(expensesAttachmentToUpload.FilePath))
            {
                try
                {
                    using (var fileStream = File.OpenRead(expensesAttachmentToUpload.FilePath))
                    {
                        // The stream tags its read events with the temporary id, which is how
                        // UpdateProgressForExpensesAttachment finds the matching attachment.
                        var fileInputStream = new ProgressStream(fileStream, expensesAttachmentToUpload.TemporaryUploadingId);
                        fileInputStream.BytesRead += UpdateProgressForExpensesAttachment;
                        // The outcome is delivered through the two callbacks, and cancelling the
                        // attachment's token source stops this call.
                        await _expensesService.AddAttachmentAsync(ExpensesMetadata?.DeclarationId, expensesAttachmentToUpload.TemporaryUploadingId, fileInputStream, fileName, mimeType, OnUploadAttachmentSuccess, OnUploadAttachmentFailure, expensesAttachmentToUpload.UploadCancellationTokenSource.Token);
                        fileInputStream.BytesRead -= UpdateProgressForExpensesAttachment;
                    }

                    // Success here means only that no exception escaped; the attachment's state is
                    // set by the callbacks.
                    result = UploadExpensesAttachmentResult.Success;
                }
                catch (Exception)
                {
                    // An exception from opening the file or from the service call maps to Error
                    // and leaves the attachment's state unchanged.
                    result = UploadExpensesAttachmentResult.Error;
                }
            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(() => { _attachments.Remove(expensesAttachmentToUpload); });
                result = UploadExpensesAttachmentResult.Error;
            }

            return result;
        }

        #region Upload event handling

        /// <summary>
        /// Runs for each read on the upload stream and looks up the attachment by id with a linear
        /// scan.
        /// </summary>
        private void UpdateProgressForExpensesAttachment(object sender, ProgressStreamReportEventArgs progressStreamReportArgs)
        {
            if (progressStreamReportArgs == null)
            {
                return;
            }

            ExpensesAttachment expensesAttachmentToUpdate = null;
            foreach (var attachment in _attachments)
            {
                if (attachment?.TemporaryUploadingId == progressStreamReportArgs.TemporaryUploadingId)
                {
                    expensesAttachmentToUpdate = attachment;
                    break;
                }
            }

            if (expensesAttachmentToUpdate == null)
            {
                return;
            }

            // Example: position 512 of length 2048 gives 0.25; once the whole stream is read (1.0)
            // an Uploading item moves to Processing until the success callback marks it Done.
            var currentProgress = (double)progressStreamReportArgs.StreamPosition / progressStreamReportArgs.StreamLength;
            expensesAttachmentToUpdate.CurrentProgress = (float)currentProgress;
            if (currentProgress >= 1 && expensesAttachmentToUpdate.State == UploadItemState.Uploading)
            {
                expensesAttachmentToUpdate.State = UploadItemState.Processing;
            }
        }

        /// <summary>
        /// Handles a completed service response, maps its result type onto the attachment, and
        /// sends one analytics event.
        /// </summary>
        private async Task OnUploadAttachmentSuccess(AddAttachmentResultType resultType, string documentId, string temporaryUploadingId)
        {
            ExpensesAttachment expensesAttachmentToUpdate = null;

            var analyticsOverrides = new AnalyticsOverrideDictionary();

            foreach (var item in _attachments)
            {
                if (item?.TemporaryUploadingId == temporaryUploadingId)
                {
                    expensesAttachmentToUpdate = item;
                    break;
                }
            }

            // The item can be missing if it was removed meanwhile; a general error toast is shown
            // and Error is reported to analytics.
            if (expensesAttachmentToUpdate == null)
            {
                await _doShowToastAsync.Invoke(_generalErrorText, ToastState.Error);

                analyticsOverrides.Add("override.label", ServiceStatus.Error.ToString());
                _analyticsService.Send(_analyticsFileUploaded, analyticsOverrides);
                
                return;
            }

            if (resultType == AddAttachmentResultType.Success)
            {
                expensesAttachmentToUpdate.FeedbackErrorText = string.Empty;
                expensesAttachmentToUpdate.DocumentId = documentId;
                expensesAttachmentToUpdate.State = UploadItemState.Done;
            }
            else if (resultType == AddAttachmentResultType.InvalidSizeAttachments)
            {
                // Hitting the attachment count limit removes the item entirely and shows a toast,
                // rather than leaving a failed entry.
                await MainThread.InvokeOnMainThreadAsync(() => { _attachments.Remove(expensesAttachmentToUpdate); });
                await _doShowToastAsync.Invoke(_maxAttachmentsReachedText, ToastState.Error);
            }
            else if (resultType == AddAttachmentResultType.InvalidFileSize)
            {
                expensesAttachmentToUpdate.FeedbackErrorText = _fileTooLargeText;
                expensesAttachmentToUpdate.State = UploadItemState.Failed;
            }
            else if (resultType == AddAttachmentResultType.InvalidContentType)
            {
                expensesAttachmentToUpdate.FeedbackErrorText = _unsupportedFiletypeText;
                expensesAttachmentToUpdate.State = UploadItemState.Failed;
            }
            else if (resultType == AddAttachmentResultType.Error)
            {
                // Server errors use the Error state, kept separate from Failed, which is used for
                // size and content-type rejections.
                expensesAttachmentToUpdate.FeedbackErrorText = _generalErrorText;
                expensesAttachmentToUpdate.State = UploadItemState.Error;
            }

            // Result types not matched above leave the attachment unchanged but are still reported
            // here.
            analyticsOverrides.Add("override.label", resultType.ToString());
            _analyticsService.Send(_analyticsFileUploaded, analyticsOverrides);
        }

        /// <summary>
        /// Analytics is sent first, so every failure is recorded even if the attachment is no
        /// longer in the list.
        /// </summary>
        private async Task OnUploadAttachmentFailure(ServiceStatus serviceStatus, string temporaryUploadingId) 
        {
            var analyticsOverrides = new AnalyticsOverrideDictionary();

            analyticsOverrides.Add("override.label", serviceStatus.ToString());
            _analyticsService.Send(_analyticsFileUploaded, analyticsOverrides);

            ExpensesAttachment expensesAttachmentToUpdate = null;
            foreach (var item in _attachments)
            {
                if (item?.TemporaryUploadingId == temporaryUploadingId)
                {
                    expensesAttachmentToUpdate = item;
                    break;
                }
            }
            
            if (expensesAttachmentToUpdate?.UploadCancellationTokenSource != null)
            {
                // A cancelled upload is treated as a user removal: the item is dropped quietly and
                // no error handling runs.
                if (expensesAttachmentToUpdate.UploadCancellationTokenSource.IsCancellationRequested)
                {
                    await MainThread.InvokeOnMainThreadAsync(() => { _attachments.Remove(expensesAttachmentToUpdate); });
                    return;
                }
            }

            if (expensesAttachmentToUpdate != null)
            {
                expensesAttachmentToUpdate.FeedbackErrorText = _generalErrorText;
                expensesAttachmentToUpdate.State = UploadItemState.Error;
            }

            // Runs whenever the upload was not cancelled, even if no matching attachment was
            // found.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }

        #endregion
    }
}
