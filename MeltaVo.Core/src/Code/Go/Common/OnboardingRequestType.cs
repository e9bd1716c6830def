/*
 * Onboarding request progress, coded through Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum OnboardingRequestType
    {
        [Display(Description = "REQUESTED")]
        Requested,

        [Display(Description = "STARTED")]
        Started,

        [Display(Description = "IN_PROGRESS")]
        InProgress,

        [Display(Description = "FINISHED")]
        Finished,

        /// <summary>
        /// NotRequested has no Display attribute, so it carries no code.
        /// </summary>
        NotRequested
    }
}
