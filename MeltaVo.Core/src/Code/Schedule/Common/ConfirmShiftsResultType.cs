/*
 * Outcome of confirming shifts, with NotAllConfirmed between Success and Error for a partial
 * result.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public enum ConfirmShiftsResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "NOT_ALL_CONFIRMED")]
        NotAllConfirmed,

        [Display(Description = "ERROR")]
        Error
    }
}
