/*
 * Identifies one user document by its numeric id and its document group type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Documents
{
    public class GetUserDocumentDataRequest
    { 
        public long documentId { get; set; }
        public string? documentGroupType { get; set; }
    }
}
