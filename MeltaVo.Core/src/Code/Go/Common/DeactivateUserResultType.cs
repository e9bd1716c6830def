/*
 * Deactivation results, coded through Display Descriptions like the activation and quit results.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum DeactivateUserResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "NO_OPEN_REGISTRATION")]
        NoOpenRegistration,

        [Display(Description = "ERROR")]
        Error
    }
}
