/*
 * Supported identity documents request, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class SupportedIdentityDocumentsRequest
    {
        public string? languageType { get; set; }
    }
}
