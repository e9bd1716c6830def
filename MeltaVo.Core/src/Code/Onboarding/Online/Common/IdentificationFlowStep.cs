/*
 * Identification flow steps; the first two match IdentificationSubmitType by name and description,
 * and Unknown has none.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IdentificationFlowStep
    {
        [Display(Description = "UPLOAD_IDENTITY_DOCUMENT")]
        UploadIdentityDocument,

        [Display(Description = "UPLOAD_SELFIE")]
        UploadSelfie,

        [Display(Description = "VERIFY_IDENTITY")]
        VerifyIdentity,
        
        Unknown
    }
}
