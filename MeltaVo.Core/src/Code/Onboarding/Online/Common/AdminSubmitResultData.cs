/*
 * JSON reply carrying an AdminSubmitResult under the key result.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class AdminSubmitResultData
    {
        [JsonProperty("result")]
        public AdminSubmitResult Result { get; set; }
    }
}
