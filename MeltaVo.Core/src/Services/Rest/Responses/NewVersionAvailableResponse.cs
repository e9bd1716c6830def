/*
 * Adds an available flag; because nulls are ignored, a JSON null leaves it false.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class NewVersionAvailableResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool available { get; set; }
    }
}
