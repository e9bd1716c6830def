using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// Wraps the result field sent by the server.
    /// </summary>
    public class IdentificationSubmitResultData
    {
        [JsonProperty("result")]
        public IdentificationSubmitResult Result { get; set; }
    }
}
