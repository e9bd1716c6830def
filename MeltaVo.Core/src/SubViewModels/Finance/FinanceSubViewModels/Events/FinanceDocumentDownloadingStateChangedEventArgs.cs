using System;
using MeltaVo.Core.Model;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events
{
    /// <summary>
    /// Defines the event data for when the document downloading state is changed.
    /// </summary>
    public class FinanceDocumentDownloadingStateChangedEventArgs : EventArgs
    {
        #region Public Properties
        /// <summary>
        /// Gets the value indicating if a document is being downloaded.
        /// </summary>
        /// <value><c>true</c> if downloading document; otherwise, <c>false</c>.</value>
        public bool IsDownloadingDocument { get; private set; }


        /// <summary>
        /// Gets the value indicating if a document is being prepared.
        /// </summary>
        /// <value><c>true</c> if preparing document; otherwise, <c>false</c>.</value>
        public bool IsPreparingDocument { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Downloading and preparing are separate flags. Preparing defaults to false, so callers
        /// that pass only the downloading state leave it off.
        /// </summary>
        public FinanceDocumentDownloadingStateChangedEventArgs(bool isDownloading, bool isPreparing = false)
        {
            IsDownloadingDocument = isDownloading;
            IsPreparingDocument = isPreparing;
        }
        #endregion
    }
}
