/*
 * Lbv preview request, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class LbvPreviewRequest
    {
        public string? languageType { get; set; }
    }
}
