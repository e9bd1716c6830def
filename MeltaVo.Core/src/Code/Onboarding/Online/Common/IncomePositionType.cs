/*
 * Income positions with short uppercase descriptions such as WW and WWB; NoAnswer has no
 * description and sits last at 4.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IncomePositionType
    {
        [Display(Description = "WW")]
        UnemploymentBenefit,

        [Display(Description = "WWB")]
        WorkAndSocialAssistanceAct,

        [Display(Description = "OTHER_BENEFIT")]
        OtherSocialBenefits,

        [Display(Description = "NO_BENEFIT")]
        NoSocialBenefits,

        NoAnswer
    }
}
