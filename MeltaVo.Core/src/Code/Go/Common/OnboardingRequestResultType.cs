/*
 * Onboarding request results; each Display Description holds its code, for example
 * DOES_NOT_NEED_ONBOARDING for DoesNotNeedOnboarding.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum OnboardingRequestResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "DOES_NOT_NEED_ONBOARDING")]
        DoesNotNeedOnboarding,

        [Display(Description = "ALREADY_REQUESTED")]
        AlreadyRequested,

        [Display(Description = "ERROR")]
        Error
    }
}
