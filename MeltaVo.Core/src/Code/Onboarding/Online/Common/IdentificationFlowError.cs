/*
 * Identification failure reasons, each with an uppercase description except None.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IdentificationFlowError
    {
        [Display(Description = "INVALID_ID_DOCUMENT")]
        InvalidIdDocument,

        [Display(Description = "SELFIE_MISMATCH")]
        SelfieMismatch,

        [Display(Description = "FRONT_BACK_MISMATCH")]
        FrontBackMismatch,

        [Display(Description = "UNKNOWN_ID_DOCUMENT")]
        UnknownIdDocument,

        [Display(Description = "ID_DOCUMENT_QUALITY")]
        IdDocumentQuality,

        [Display(Description = "SELFIE_QUALITY")]
        SelfieQuality,

        /// <summary>
        /// Described as SSN_MISMATCH, a shorter form than the member name.
        /// </summary>
        [Display(Description = "SSN_MISMATCH")]
        SocialSecurityNumberMismatch,

        [Display(Description = "UNKNOWN_ERROR")]
        UnknownError,

        /// <summary>
        /// None sits last at 8 with no description, so an unset value reads as InvalidIdDocument,
        /// not None.
        /// </summary>
        None

    }
}
