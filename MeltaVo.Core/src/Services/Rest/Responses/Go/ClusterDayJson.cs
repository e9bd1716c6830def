/*
 * One day in a job cluster: its date string and the jobs on it.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class ClusterDayJson
    {
        public string dayDate { get; set; }
        public List<ClusterJobJson> clusterJobs { get; set; }
    }
}
