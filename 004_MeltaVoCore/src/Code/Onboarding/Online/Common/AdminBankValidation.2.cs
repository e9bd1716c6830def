using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// A field name paired with its error code.
    /// </summary>
    public class AdminBankValidation
    {
        [JsonProperty("fieldName")]
        public AdminBankFieldName FieldName { get; set; }
        [JsonProperty("error")]
        public AdminBankErrorCode ErrorCode { get; set; }
    }
}
