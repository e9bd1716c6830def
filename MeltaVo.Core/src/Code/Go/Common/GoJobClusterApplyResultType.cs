/*
 * Cluster application results; NotAllMandatoryJobsProvided is coded
 * NOT_ALL_MANDATORY_JOBS_PROVIDED in its Display Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoJobClusterApplyResultType
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "NOT_ALL_MANDATORY_JOBS_PROVIDED")]
        NotAllMandatoryJobsProvided,

        [Display(Description = "ERROR")]
        Error
    }
}
