/*
 * Documents search body, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Documents
{
    public class DocumentsSearchRequest
    {
        public string? languageType { get; set; }
    }
}
