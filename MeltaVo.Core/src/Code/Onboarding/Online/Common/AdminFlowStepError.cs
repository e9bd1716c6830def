/*
 * Administration step error codes, paired with FlowStepStatus in AdminFlowStepResponse.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminFlowStepError
    {
        [Display(Description = "SIGNING_FAILED")]
        SigningFailed,

        /// <summary>
        /// Member name and description differ here: MatchingInvalid is described as
        /// IDIN_ID_MISMATCH.
        /// </summary>
        [Display(Description = "IDIN_ID_MISMATCH")]
        MatchingInvalid,

        [Display(Description = "SIGN_LINK_EXPIRED")]
        SigningExpired,

        [Display(Description = "MINIMAL_AGE_INVALID")]
        MinimalAgeInvalid,

        [Display(Description = "UNKNOWN_ERROR")]
        Unknown,

        /// <summary>
        /// None has no description.
        /// </summary>
        None
    }
}
