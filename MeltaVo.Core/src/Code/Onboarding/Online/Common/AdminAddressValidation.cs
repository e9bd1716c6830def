/*
 * Links one address field to the error code reported for it, read from the JSON keys fieldName and
 * error.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminAddressValidation
{
    [JsonProperty("fieldName")]
    public AdminAddressFieldName FieldName { get; set; }

    [JsonProperty("error")]
    public AdminAddressErrorCode ErrorCode { get; set; }
}
