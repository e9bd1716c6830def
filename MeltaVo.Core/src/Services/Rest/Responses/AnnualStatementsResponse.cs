/*
 * Response listing annual statements as fiscal year and document id pairs. A JSON null in either
 * field is skipped, so the property keeps its default of 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class AnnualStatementsResponse : BaseResponse
    {
        public List<AnnualStatementJson> annualStatements { get; set; }
    }

    public class AnnualStatementJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int fiscalYear { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long documentId { get; set; }
    }
}
