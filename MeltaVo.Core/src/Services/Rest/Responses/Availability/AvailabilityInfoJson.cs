/*
 * Details attached to one availability interval, all kept as raw strings, so times, approval
 * states and creation data are not parsed or checked here.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class AvailabilityInfoJson
    {
        public string note { get; set; }
        public string startOriginal { get; set; }
        public string endOriginal { get; set; }
        public string task { get; set; }
        public string location { get; set; }
        public string customer { get; set; }
        public string specialAvailabilityReason { get; set; }
        public string approval { get; set; }
        /// <summary>
        /// Maps the JSON key "event" onto eventName; without this attribute Newtonsoft would look
        /// for a key named eventName and leave this property null.
        /// </summary>
        [JsonProperty(PropertyName = "event")]
        public string eventName { get; set; }
        public string creationBy { get; set; }
        public string creationTime { get; set; }
        public string creationSource { get; set; }
        public string approvalBy { get; set; }
        public string approvalTime { get; set; }
        public string approvalSource { get; set; }
        public string totalText { get; set; }
    }
}
