using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// Serialized under the name socialSecurityNumber.
    /// </summary>
    public class AdminSroi
    {
        [JsonProperty("socialSecurityNumber")]
        public string SocialSecurityNumber { get; set; }
    }
}
