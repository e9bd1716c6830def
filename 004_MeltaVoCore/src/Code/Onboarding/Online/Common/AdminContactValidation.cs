namespace MeltaVo.Core.Code.Onboarding.Online.Common;

/// <summary>
/// One field-level validation error for the contact step.
/// </summary>
public class AdminContactValidation
{
    public AdminContactFieldName FieldName { get; set; }

    public AdminContactErrorCode ErrorCode { get; set; }
}
