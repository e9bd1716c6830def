/*
 * A bank choice with code, display name and image URL string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class PreboardingBankJson
    {
        public string code { get; set; }
        public string name { get; set; }
        public string urlImage { get; set; }
    }
}
