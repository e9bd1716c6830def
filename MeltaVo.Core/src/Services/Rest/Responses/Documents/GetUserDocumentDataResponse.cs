/*
 * Reply wrapping one UserDocumentDataJson with a requested document's content.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class GetUserDocumentDataResponse : BaseResponse
    {
        public UserDocumentDataJson documentData { get; set; }
    }
}
