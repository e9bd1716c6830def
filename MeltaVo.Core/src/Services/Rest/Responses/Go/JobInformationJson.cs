/*
 * Full job details: everything in JobDataJson plus information texts, a phone number and the
 * cluster split into weeks, days and jobs.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class JobInformationJson : JobDataJson
    {
        public string information { get; set; }
        public string additionalInformation { get; set; }
        public string phoneNumber { get; set; }
        public List<ClusterWeekJson> clusterWeeks { get; set; }
    }
}
