/*
 * Two-way outcome, Success or Error, of accepting a shift.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public enum AcceptShiftResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "ERROR")]
        Error
    }
}
