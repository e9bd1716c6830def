/*
 * Identity document selection body carrying only a country code.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class SelectIdentityDocumentRequest
    {
        public string? countryCode { get; set; }
    }
}
