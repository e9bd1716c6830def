/*
 * Whole-flow states for OnboardingProcessInfo; unlike AdminFlowStatus, the success member is
 * spelled Success here.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum OnlineOnboardingProcessStatus
    {
        [Display(Description = "NOT_STARTED")]
        NotStarted,

        [Display(Description = "IN_PROGRESS")]
        InProgress,

        [Display(Description = "ERROR")]
        Error,
        
        [Display(Description = "SUCCESS")]
        Success
    }
}
