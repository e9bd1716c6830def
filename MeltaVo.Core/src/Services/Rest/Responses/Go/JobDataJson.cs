/*
 * Summary of one listed job: request number, brand, location, distance, coordinates, function,
 * date and time strings, status and cluster fields; JobInformationJson extends it.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Go
    {
    public class JobDataJson
    {
        public string requestNumber { get; set; }
        public string brand { get; set; }
        public string location { get; set; }
        /// <summary>
        /// A JSON null distance reads as 0 meters instead of failing deserialization.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long distanceInMeters { get; set; }
        public GeoDataJson geolocation { get; set; }
        public string function { get; set; }
        public string date { get; set; }
        public string startTime { get; set; }
        public string endDate { get; set; }
        public string endTime { get; set; }
        public string publicationEndDate { get; set; }
        public string status { get; set; }
        public string clusterType { get; set; }
        /// <summary>
        /// Count of jobs in the cluster; a JSON null leaves it at 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int jobsInCluster { get; set; }
    }
}
