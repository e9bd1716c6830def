using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// A field name paired with its error code.
    /// </summary>
    public class AdminAddressValidation
    {
        [JsonProperty("fieldName")]
        public AdminAddressFieldName FieldName { get; set; }
        [JsonProperty("error")]
        public AdminAddressErrorCode ErrorCode { get; set; }
    }
}
