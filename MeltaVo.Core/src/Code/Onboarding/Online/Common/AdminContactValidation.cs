/*
 * Links one contact field to the error code reported for it, read from the JSON keys fieldName and
 * error.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminContactValidation
{
    [JsonProperty("fieldName")]
    public AdminContactFieldName FieldName { get; set; }

    [JsonProperty("error")]
    public AdminContactErrorCode ErrorCode { get; set; }
}
