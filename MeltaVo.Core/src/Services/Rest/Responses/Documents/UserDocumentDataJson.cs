/*
 * A document's content as a string, together with its file name and file type.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class UserDocumentDataJson
    {
        public string data { get; set; }
        public string fileName { get; set; }
        public string fileType { get; set; }
    }
}
