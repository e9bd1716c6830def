/*
 * JSON shape of a sign-method selection reply: an AdminFlowSignSelectResult under result and a
 * string under selectedBankBic.
 */
using Newtonsoft.Json;
using MeltaVo.Core.Code.Onboarding.Common;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class AdminFlowSignSelectResultData
    {
        [JsonProperty("result")]
        public AdminFlowSignSelectResult Result { get; set; }
        [JsonProperty("selectedBankBic")]
        public string SelectedBankBic { get; set; }
    }
}
