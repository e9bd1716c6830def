/*
 * Request payload naming one annual statement document by its id.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class AnnualStatementDocumentRequest
    {
        public long documentId { get; set; }
    }
}
