/*
 * Reply to applying for the jobs of a cluster: an overall result string plus per-job errors keyed
 * by identifier.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoApplyJobsOfClusterResponse : BaseResponse
    {
        public string jobApplyResult { get; set; }
        public List<JobClusterErrorJson> jobErrors { get; set; }
    }
}
