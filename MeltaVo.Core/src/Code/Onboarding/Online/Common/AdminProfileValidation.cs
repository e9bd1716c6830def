/*
 * Links one profile field to the error code reported for it, read from the JSON keys fieldName and
 * error.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminProfileValidation
{
    [JsonProperty("fieldName")]
    public AdminProfileFieldName FieldName { get; set; }

    [JsonProperty("error")]
    public AdminProfileErrorCode ErrorCode { get; set; }
}
