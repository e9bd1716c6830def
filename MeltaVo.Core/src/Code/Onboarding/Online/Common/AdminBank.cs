/*
 * Carries the bank account holder's name and the account number as plain strings.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminBank
{
    public string BankAccountHolder { get; set; }

    public string BankAccountNumber { get; set; }
}
