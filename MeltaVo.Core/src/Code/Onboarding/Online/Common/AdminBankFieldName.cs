/*
 * Bank field names; only BankAccountNumber (0) has a Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminBankFieldName
    {
        [Display(Description = "BANK_ACCOUNT_NUMBER")]
        BankAccountNumber,

        Unknown
    }
}
