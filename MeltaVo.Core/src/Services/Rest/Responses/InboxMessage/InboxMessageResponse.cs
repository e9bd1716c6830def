/*
 * A batch of inbox messages plus a hasMore flag that a JSON null leaves false.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.InboxMessage
{
    public class InboxMessageResponse : BaseResponse
    {
        public List<InboxMessageJson> messages { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool hasMore { get; set; }
    }
}
