using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// The language is sent under the key language.
    /// </summary>
    public class AdminUpdateProfile
    {
        [JsonProperty("socialSecurityNumber")]
        public string SocialSecurityNumber { get; set; }
        [JsonProperty("language")]
        public AdminLanguageType LanguageType { get; set; }
    }
}
