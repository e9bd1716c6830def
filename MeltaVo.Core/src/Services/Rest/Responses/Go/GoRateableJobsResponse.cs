/*
 * Response carrying a list of jobs, plus whatever BaseResponse contributes.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoRateableJobsResponse : BaseResponse
    {
        public List<JobDataJson> jobs { get; set; }
    }
}
