/*
 * The two identification steps that SubmitIdentificationStepAsync accepts: upload document and
 * upload selfie.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IdentificationSubmitType
    {
        [Display(Description = "UPLOAD_IDENTITY_DOCUMENT")]
        UploadIdentityDocument,

        [Display(Description = "UPLOAD_SELFIE")]
        UploadSelfie
    }
}
