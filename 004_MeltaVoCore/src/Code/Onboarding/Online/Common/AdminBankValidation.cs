namespace  MeltaVo.Core.Code.Onboarding.Online.Common;

/// <summary>
/// One field-level validation error for the bank step.
/// </summary>
public class AdminBankValidation
{
    public AdminBankFieldName FieldName { get; set; }

    public AdminBankErrorCode ErrorCode { get; set; }
}
