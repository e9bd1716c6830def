/*
 * A list of job summaries plus the onboarding fields from GoBaseStatusResponse.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoJobsResponse : GoBaseStatusResponse
    {
        public List<JobDataJson> jobs { get; set; }
    }
}
