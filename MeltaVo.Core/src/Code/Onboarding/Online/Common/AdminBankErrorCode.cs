/*
 * Bank-detail error codes; Unknown, value 2, is the only member without a Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminBankErrorCode
    {
        [Display(Description = "INVALID_BANK_ACCOUNT_NUMBER")]
        InvalidBankAccountNumber,

        [Display(Description = "FIELD_MISSING")]
        FieldMissing,

        Unknown
    }
}
