/*
 * Outcome of checking whether a vacancy application is allowed: four cases, CanApply being 0, each
 * with an upper-case Display Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Vacancies
{
    public enum CanApplyResultType
    {
        [Display(Description = "CAN_APPLY")]
        CanApply,

        [Display(Description = "ALREADY_APPLIED_OTHER_VACANCY")]
        AlreadyAppliedOtherVacancy,

        [Display(Description = "ALREADY_APPLIED")]
        AlreadyApplied,
        
        [Display(Description = "CAN_NOT_APPLY")]
        CanNotApply,
    }
}
