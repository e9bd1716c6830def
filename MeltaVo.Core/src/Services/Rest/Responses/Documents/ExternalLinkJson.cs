/*
 * An external link's display name and the identifier that refers to it.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class ExternalLinkJson
    {
        public string name { get; set; }
        public string identifier { get; set; }
    }
}
