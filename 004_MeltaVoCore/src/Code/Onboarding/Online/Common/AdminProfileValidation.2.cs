using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// A field name paired with its error code.
    /// </summary>
    public class AdminProfileValidation
    {
        [JsonProperty("fieldName")]
        public AdminProfileFieldName FieldName { get; set; }
        [JsonProperty("error")]
        public AdminProfileErrorCode ErrorCode { get; set; }
    }
}
