/*
 * Links one bank field to the error code reported for it, read from the JSON keys fieldName and
 * error.
 */
namespace  MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminBankValidation
{
    [JsonProperty("fieldName")]
    public AdminBankFieldName FieldName { get; set; }

    [JsonProperty("error")]
    public AdminBankErrorCode ErrorCode { get; set; }
}
