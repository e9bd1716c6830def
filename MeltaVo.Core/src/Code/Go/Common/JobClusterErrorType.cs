/*
 * Cluster job error kinds, sharing codes with the matching GoJobApplyResult members.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum JobClusterErrorType
    {
        [Display(Description = "JOB_HASOVERLAP")]
        JobHasOverlap,

        [Display(Description = "ALREADY_FULLFILLED")]
        AlreadyFullFilled
    }
}
