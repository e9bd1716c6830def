/*
 * Outcome of a direct vacancy application; Success is 0 and the four failure cases, ending with
 * Error, follow, each with an upper-case Display Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Vacancies
{
    public enum DirectApplyResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "MISSING_REQUIREDDATA")]
        MissingRequiredData,

        [Display(Description = "INVALID_PHONENUMBER")]
        InvalidPhoneNumber,

        [Display(Description = "ALREADY_APPLIED")]
        AlreadyApplied,

        [Display(Description = "ERROR")]
        Error
    }
}
