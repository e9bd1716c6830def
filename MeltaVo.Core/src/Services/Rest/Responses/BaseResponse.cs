/*
 * Base of the response models: GetStatus turns the int StatusCode into Status, and any code that
 * Status does not define becomes the Status member with value 3.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class BaseResponse : IResponseData
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public Status GetStatus()
        {
            return GetStatus(StatusCode);
        }

        public static Status GetStatus(int statusCode)
        {
            var type = typeof(Status);
            return (Status)(System.Enum.IsDefined(type, statusCode) ? statusCode : 3);
        }
    }
}
