/*
 * Vud preview request, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class VudPreviewRequest
    {
        public string? languageType { get; set; }
    }
}
