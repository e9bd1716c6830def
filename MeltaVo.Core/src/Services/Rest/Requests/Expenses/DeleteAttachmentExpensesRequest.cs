/*
 * Identifies one attachment document within one expense declaration so it can be deleted.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Expenses {
    public class DeleteAttachmentExpensesRequest {
        public string declarationId { get; set; }
        public string documentId { get; set; }
    }
}
