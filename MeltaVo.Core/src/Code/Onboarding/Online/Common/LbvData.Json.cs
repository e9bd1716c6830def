/*
 * Data sent through UpdateLbvData: two flags, a free-text reason string and an IncomePositionType,
 * each under its own JSON key.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public partial class LbvData
    {
        [JsonProperty("providedInformation")]
        public bool ProvidedInformation { get; set; }
        [JsonProperty("payslip")]
        public bool Payslip { get; set; }
        [JsonProperty("reasonNoPayslip")]
        public string ReasonNoPayslip { get; set; }
        [JsonProperty("incomePosition")]
        public IncomePositionType IncomePosition { get; set; }
    }
}
