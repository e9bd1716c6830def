/*
 * Profile as read back by GetAdminProfileAsync, with a nested AdminSroi.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public partial class GetAdminProfileResult
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("language")]
        public AdminLanguageType Language { get; set; }

        [JsonProperty("socialSecurityNumber")]
        public string SocialSecurityNumber { get; set; }

        /// <summary>
        /// The timestamp stays a string here, unlike ConsultantContact's long stamp; no parsing
        /// happens in this class.
        /// </summary>
        [JsonProperty("updatedOnTimestampUtc")]
        public string UpdatedOnTimestampUtc { get; set; }

        [JsonProperty("sroi")]
        public AdminSroi Sroi { get; set; }
    }
}
