/*
 * Request body naming one external link by its identifier.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Documents
{
    public class GetExternalLinkUrlRequest
    { 
        public string? externalLinkIdentifier { get; set; }
    }
}
