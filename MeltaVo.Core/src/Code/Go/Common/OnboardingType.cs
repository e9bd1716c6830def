/*
 * Onboarding kinds; NoOnboarding alone has no Display Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum OnboardingType
    {
        [Display(Description = "APP")]
        App,

        [Display(Description = "OTHER")]
        Other,

        NoOnboarding
    }
}
