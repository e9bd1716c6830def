/*
 * The four administration steps SubmitAdminStepAsync accepts, matching the first four
 * AdminFlowStep members by name and description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminSubmitType
    {
        [Display(Description = "PERSONAL_INFORMATION")]
        PersonalInformation,

        [Display(Description = "LBV")]
        Lbv,

        [Display(Description = "VUD")]
        Vud,

        [Display(Description = "SIGN")]
        Sign,
    }
}
