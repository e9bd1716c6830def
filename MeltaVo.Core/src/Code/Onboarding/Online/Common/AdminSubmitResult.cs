/*
 * Two-way outcome of an admin step submit: Success or Error.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminSubmitResult
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "ERROR")]
        Error
    }
}
