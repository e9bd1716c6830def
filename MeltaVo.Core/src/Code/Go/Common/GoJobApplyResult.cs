/*
 * Outcomes of applying for a Go job; each Display Description holds its code, such as
 * JOB_HASOVERLAP for JobHasOverlap.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoJobApplyResult
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "JOB_HASOVERLAP")]
        JobHasOverlap,

        [Display(Description = "ALREADY_FULLFILLED")]
        AlreadyFullFilled,

        [Display(Description = "INVALID")]
        Invalid,

        [Display(Description = "ERROR")]
        Error
    }
}
