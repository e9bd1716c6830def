/*
 * Job request states; Pending is zero and is coded PENDING.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoJobRequestStatus
    {
        [Display(Description = "PENDING")]
        Pending,

        [Display(Description = "APPROVED")]
        Approved,

        [Display(Description = "REJECTED")]
        Rejected
    }
}
