/*
 * Carries a single bank account number string, which stays null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminBankJson
    {
        public string bankAccountNumber { get; set; }
    }
}
