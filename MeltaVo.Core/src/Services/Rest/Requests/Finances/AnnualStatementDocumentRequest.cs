/*
 * Identifies one annual statement document by its numeric id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Finances
{
    public class AnnualStatementDocumentRequest
    {
        public long documentId { get; set; }
    }
}
