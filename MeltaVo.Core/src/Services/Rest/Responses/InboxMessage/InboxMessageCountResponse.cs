/*
 * Reply with a message count; a JSON null or missing count leaves it at 0.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.InboxMessage
{
    public class InboxMessageCountResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int messagesCount { get; set; }
    }
}
