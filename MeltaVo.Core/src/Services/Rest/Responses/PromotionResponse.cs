/*
 * Response listing promotions, each with a code, a url or navigate action, and title, message and
 * button text kept as separate NL, EN and PL fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class PromotionResponse : BaseResponse
    {
        public List<PromotionJson> promotions { get; set; }
    }

    public class PromotionJson
    {
        public string code { get; set; }
        public string titleNL { get; set; }
        public string titleEN { get; set; }
        public string titlePL { get; set; }
        public string messageNL { get; set; }
        public string messageEN { get; set; }
        public string messagePL { get; set; }
        public string buttonNL { get; set; }
        public string buttonEN { get; set; }
        public string buttonPL { get; set; }
        public string url { get; set; }
        public string navigateAction { get; set; }
        /// <summary>
        /// A JSON null leaves disableHide false instead of failing deserialisation.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool disableHide { get; set; }
    }
}
