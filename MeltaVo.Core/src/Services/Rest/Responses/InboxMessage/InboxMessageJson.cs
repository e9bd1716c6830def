/*
 * One inbox message: title, body, id, type, date string, name-value parameters and three flags.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.InboxMessage
{
    public class InboxMessageJson
    {
        public string bodyText { get; set; }
        public string messageTitle { get; set; }
        /// <summary>
        /// Each of the three flags reads as false when the JSON holds null or omits it, so such a
        /// message counts as not new, not read and not auditable.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isNew { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isRead { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isAuditable { get; set; }
        public string messageId { get; set; }
        public string messageType { get; set; }
        public List<InboxMessageParameterJson> parameters { get; set; }
        public string date { get; set; }
    }
}
