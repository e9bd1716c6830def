/*
 * Outcome of revoking a shift offer; the DeadlinePassed description has no underscore, unlike most
 * codes here.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public enum RevokeOfferShiftResultType
    {
        [Display(Description = "SUCCESS")]
        Success,
        
        [Display(Description = "DEADLINEPASSED")]
        DeadlinePassed,

        [Display(Description = "ERROR")]
        Error
    }
}
