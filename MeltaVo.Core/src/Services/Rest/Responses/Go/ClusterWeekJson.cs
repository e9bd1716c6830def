/*
 * One week of a job cluster: week number and date bounds as strings, plus the cluster days within
 * it.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class ClusterWeekJson
    {
        public string weekNumber { get; set; }
        public string weekStartDate { get; set; }
        public string weekEndDate { get; set; }
        public List<ClusterDayJson> clusterDays { get; set; }
    }
}
