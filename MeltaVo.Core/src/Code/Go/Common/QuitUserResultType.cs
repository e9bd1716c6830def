/*
 * Results of quitting, coded like the activation and deactivation results.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum QuitUserResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "NO_OPEN_REGISTRATION")]
        NoOpenRegistration,

        [Display(Description = "ERROR")]
        Error
    }
}
