using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// Wraps the result field sent by the server.
    /// </summary>
    public class SelectIdentityDocumentTypeResultData
    {
        [JsonProperty("result")]
        public SelectIdentityDocumentTypeResult Result { get; set; }
    }
}
