/*
 * Adds document open and share to a finance tab for items of type T. Both commands skip a default
 * item, set ShouldOpenDocument, and call the subclass's DownloadDocument with two callbacks: one
 * stores the base64 result and one reports failure. The IsDownloadingDocument setter raises
 * OnDownloadingStateChanged each time it is set. Setting DownloadedDocumentBase64 raises
 * OnDocumentDownloaded for a non-empty document, or shows a short warning for an empty one.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels
{
    public abstract class DocumentDownloadingFinanceSubViewModel<T> : FinanceInformationPresentingSubViewModel<T>
    {
        #region Events

        public event EventHandler<FinanceDocumentDownloadedEventArgs> OnDocumentDownloaded;
        /// <summary>
        /// The handler is copied to a local before the null check and invoke. The event carries the
        /// current DocumentName along with the data.
        /// </summary>
        private void RaiseDocumentDownloaded(string base64Document)
        {
            var eventHandler = OnDocumentDownloaded;
            eventHandler?.Invoke(this, new FinanceDocumentDownloadedEventArgs(base64Document, DocumentName));
        }
        public event EventHandler<FinanceDocumentDownloadingStateChangedEventArgs> OnDownloadingStateChanged;
        /// <summary>
        /// The second argument is !ShouldOpenDocument, so it is true when the download was started
        /// by the share command.
        /// </summary>
        private void RaiseDownloadingStateChanged(bool isDownloading)
        {
            var eventHandler = OnDownloadingStateChanged;
            eventHandler?.Invoke(this, new FinanceDocumentDownloadingStateChangedEventArgs(isDownloading, !ShouldOpenDocument));
        }
        public event EventHandler OnDocumentDownloadFailed;
        private void RaiseDocumentDownloadFailed()
        {
            var eventHandler = OnDocumentDownloadFailed;
            eventHandler?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Abstracts
        /// <summary>
        /// Implementations should call onSuccess with the base64 document or onFailure with a
        /// status. IsDownloadingDocument is cleared only inside those callbacks.
        /// </summary>
        protected abstract Task DownloadDocument(T item, Func<string, Task> onSuccess, Func<Services.ServiceStatus, Task> onFailure);
        #endregion

        #region Texts
        public abstract string DownloadingDocumentText { get; }
        public abstract string PreparingDocumentText { get; }
        public abstract string OpenDocumentTitle { get; }
        #endregion

        #region Commands
        private MvxAsyncCommand<T> mOpenDocumentCommand;
        private MvxAsyncCommand<T> mShareDocumentCommand;


        public IMvxAsyncCommand<T> OpenDocumentCommand =>
            mOpenDocumentCommand ?? (mOpenDocumentCommand = new MvxAsyncCommand<T>(DoOpenDocument));

        public IMvxAsyncCommand<T> ShareDocumentCommand =>
            mShareDocumentCommand ?? (mShareDocumentCommand = new MvxAsyncCommand<T>(DoShareDocument));

        /// <summary>
        /// Setting the flag raises the downloading-state event before the subclass request starts.
        /// </summary>
        private async Task DoDownloadDocument(T item)
        {
            IsDownloadingDocument = true;
            await DownloadDocument(item, DocumentDownloaded, DocumentDownloadFailed);
        }

        /// <summary>
        /// The flag is cleared before the document is stored, so listeners get the state-changed
        /// event before the downloaded event.
        /// </summary>
        private Task DocumentDownloaded(string documentBase64)
        {
            IsDownloadingDocument = false;

            DownloadedDocumentBase64 = documentBase64;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The flag is cleared first, then the failure event is raised, and only then does the
        /// shared error handling run.
        /// </summary>
        private async Task DocumentDownloadFailed(Services.ServiceStatus status)
        {
            IsDownloadingDocument = false;
            RaiseDocumentDownloadFailed();
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// For reference types default(T) is null, so a missing item is ignored. ShouldOpenDocument
        /// is set before the download so the state event can tell open from share.
        /// </summary>
        private async Task DoOpenDocument(T item)
        {
            if (Equals(item, default(T)))
            {
                return;
            }
            ShouldOpenDocument = true;
            await DoDownloadDocument(item);
        }

        private async Task DoShareDocument(T item)
        {
            if (Equals(item, default(T)))
            {
                return;
            }
            ShouldOpenDocument = false;
            await DoDownloadDocument(item);
        }
        #endregion

        #region Document
        private bool mIsDownloadingDocument;

        public bool IsDownloadingDocument
        {
            get
            {
                return mIsDownloadingDocument;
            }
            private set
            {
                mIsDownloadingDocument = value;
                RaisePropertyChanged(() => IsDownloadingDocument);
                RaiseDownloadingStateChanged(value);
            }
        }

        private string mDownloadedDocumentBase64 = string.Empty;
        /// <summary>
        /// A plain field with no change notification; it is read whenever the downloading-state
        /// event is raised.
        /// </summary>
        public bool ShouldOpenDocument;

        public string DownloadedDocumentBase64
        {
            get
            {
                return mDownloadedDocumentBase64;
            }
            // Every assignment raises the events, even when it repeats the same document.
            private set
            {
                mDownloadedDocumentBase64 = value;
                RaisePropertyChanged(() => DownloadedDocumentBase64);

                if (!string.IsNullOrEmpty(value))
                {
                    RaiseDocumentDownloaded(value);
                }
                else
                {
                    AppInteraction.PopTextShort(Text.Get("finance.documentdownloadfailed.warning"));
                }
            }
        }

        protected string DocumentName { get; set; }
        #endregion
    }
}
