/*
 * A latitude and longitude pair; a JSON null for either leaves 0, the same value as a real zero
 * coordinate.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GeoDataJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double latitude { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double longitude { get; set; }
    }
}
