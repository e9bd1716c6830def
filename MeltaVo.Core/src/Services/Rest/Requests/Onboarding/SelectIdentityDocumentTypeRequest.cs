/*
 * Identity document type selection, carrying only the chosen type string.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class SelectIdentityDocumentTypeRequest
    {
        public string? identityDocumentType { get; set; }
    }
}
