/*
 * Holds a document's base64 content, MIME type and file name, and derives from the MIME type
 * whether it can be shown as an image or a PDF.
 */
using System;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public class UserDocumentData
    {
        public string DocumentAsBase64String { get; set; }

        public string MimeType { get; set; }
        
        public string FileName { get; set; }

        /// <summary>
        /// "image/png" and "IMAGE/JPEG" give Image because the prefix check ignores case. The PDF
        /// check is exact and case-sensitive, so "Application/PDF" gives Unsupported. A null or
        /// empty type also gives Unsupported.
        /// </summary>
        public DocumentFileType FileType
        {
            get
            {
                if (string.IsNullOrEmpty(this.MimeType))
                {
                    return DocumentFileType.Unsupported;
                }
                else if (this.MimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                {
                    return DocumentFileType.Image;
                }
                else if (this.MimeType.Equals("application/pdf"))
                {
                    return DocumentFileType.Pdf;
                }
                else
                    return DocumentFileType.Unsupported;
            }
        }
    }
}
