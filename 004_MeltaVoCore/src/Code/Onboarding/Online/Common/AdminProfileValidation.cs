namespace MeltaVo.Core.Code.Onboarding.Online.Common;

/// <summary>
/// One field-level validation error for the profile step.
/// </summary>
public class AdminProfileValidation
{
    public AdminProfileFieldName FieldName { get; set; }

    public AdminProfileErrorCode ErrorCode { get; set; }
}
