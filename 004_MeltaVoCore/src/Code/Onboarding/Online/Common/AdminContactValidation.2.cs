using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// A field name paired with its error code.
    /// </summary>
    public class AdminContactValidation
    {
        [JsonProperty("fieldName")]
        public AdminContactFieldName FieldName { get; set; }
        [JsonProperty("error")]
        public AdminContactErrorCode ErrorCode { get; set; }
    }
}
