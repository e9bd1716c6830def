/*
 * Upload outcomes; besides Success and Error, the upload can be refused as too large, too small or
 * of the wrong content type.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum UploadIdentificationFileResult
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "ERROR")]
        Error,
        
        [Display(Description = "FILE_TOO_LARGE")]
        FileTooLarge,
        
        [Display(Description = "FILE_TOO_SMALL")]
        FileTooSmall,

        [Display(Description = "INVALID_MIME_TYPE")]
        InvalidMimeType
    }
}
