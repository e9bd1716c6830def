/*
 * One payslip entry: fiscal year, period and period type, creation date and week, document id and
 * status string.
 */
using System;

using MeltaVo.Core.Services.Rest.Converters;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class PayslipItemJson
    {
        /// <summary>
        /// Each int and long marked this way becomes 0 when the JSON holds null, rather than
        /// failing deserialization.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int fiscalYear { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int period { get; set; }
        public string periodType { get; set; }
        /// <summary>
        /// Read through CustomDateConverter, as in UserDocumentJson, but not nullable here.
        /// </summary>
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime creationDate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int creationWeek { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long documentId { get; set; }
        public string payslipStatus { get; set; }
    }
}
