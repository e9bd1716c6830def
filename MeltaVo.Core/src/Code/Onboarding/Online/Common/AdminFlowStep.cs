/*
 * Administration flow steps; the first four members match AdminSubmitType by name and description,
 * and it adds VerifyInformation and an undescribed Unknown.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminFlowStep
    {
        [Display(Description = "PERSONAL_INFORMATION")]
        PersonalInformation,

        [Display(Description = "LBV")]
        Lbv,

        [Display(Description = "VUD")]
        Vud,

        [Display(Description = "SIGN")]
        Sign,

        [Display(Description = "VERIFY_INFORMATION")]
        VerifyInformation,

        Unknown
    }
}
