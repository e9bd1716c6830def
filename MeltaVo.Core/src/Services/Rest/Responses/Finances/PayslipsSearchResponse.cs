/*
 * Payslips returned by a search, plus a total that a JSON null leaves at 0.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class PayslipsSearchResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long total { get; set; }
        public List<PayslipItemJson> items { get; set; }
    }
}
