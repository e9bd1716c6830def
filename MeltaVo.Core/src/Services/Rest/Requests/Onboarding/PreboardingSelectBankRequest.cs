/*
 * Preboarding bank choice with a bank code and a noSigningBank flag. A JSON null for the flag is
 * skipped on reading, so it stays false.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class PreboardingSelectBankRequest
    {
        public string? bankCode { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool noSigningBank { get; set; }
    }
}
