/*
 * Gender values where, unlike most enums here, Unknown also carries a Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum GenderType
    {
        [Display(Description = "MALE")]
        Male,

        [Display(Description = "FEMALE")]
        Female,

        [Display(Description = "UNKNOWN")]
        Unknown
    }
}
