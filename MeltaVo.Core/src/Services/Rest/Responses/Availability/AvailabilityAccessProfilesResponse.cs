/*
 * Response that holds one employee's availability permissions. Because of
 * NullValueHandling.Ignore, a JSON null for a permission is skipped during reading, so that flag
 * keeps its default value of false.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Availability {
    public class AvailabilityAccessProfilesResponse : BaseResponse {
        public AvailabilityAccessProfileJson accessProfile { get; set; }
    }

    public class AvailabilityAccessProfileJson {
        public string employeeId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isAllowedToReadAvailability { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isAllowedToUpdateAvailability { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isAllowedToUpdateDeviatingAvailability { get; set; }
    }
}
