/*
 * JSON reply carrying an IdentificationRestartResult under the key result.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class IdentificationRestartResultData
    {
        [JsonProperty("result")] 
        public IdentificationRestartResult Result { get; set; }
    }
}
