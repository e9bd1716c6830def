/*
 * One annual statement entry pairing a fiscal year with a document id; a JSON null leaves either
 * value at 0.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class AnnualStatementJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int fiscalYear { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long documentId { get; set; }
    }
}
