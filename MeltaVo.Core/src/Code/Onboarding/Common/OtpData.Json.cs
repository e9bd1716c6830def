/*
 * Wraps a single phone number under the JSON key phoneNumber.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    public partial class OtpData
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
    }
}
