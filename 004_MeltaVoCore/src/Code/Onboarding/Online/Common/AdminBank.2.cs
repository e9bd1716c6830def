using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// The holder and account number are sent as plain strings.
    /// </summary>
    public class AdminBank
    {
        public string BankAccountHolder { get; set; }
        public string BankAccountNumber { get; set; }
    }
}
