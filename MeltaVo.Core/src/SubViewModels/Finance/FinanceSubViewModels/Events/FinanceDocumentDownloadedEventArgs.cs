using System;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events
{
    /// <summary>
    /// Defines the event data for when a finance document has been downloaded
    /// and is ready to be displayed in a document preview.
    /// </summary>
    public class FinanceDocumentDownloadedEventArgs : EventArgs
    {
        #region Public Properties
        /// <summary>
        /// Gets the document data encoded as base64 string.
        /// </summary>
        /// <value>Base64 string for document.</value>
        public string DocumentBase64 { get; private set; }

        /// <summary>
        /// Gets the document name/title.
        /// </summary>
        /// <value>The name of the document.</value>
        public string DocumentName { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Holds a downloaded document as base64 text together with its display name, for a
        /// preview. Neither value is checked here.
        /// </summary>
        public FinanceDocumentDownloadedEventArgs(string documentDataBase64, string documentName)
        {
            DocumentBase64 = documentDataBase64;
            DocumentName = documentName;
        }
        #endregion
    }
}
