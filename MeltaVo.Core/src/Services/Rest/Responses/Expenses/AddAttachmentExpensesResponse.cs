/*
 * Result type and document id returned after an expense attachment is added.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class AddAttachmentExpensesResponse : BaseResponse {
        public string resultType { get; set; }
        public string documentId { get; set; }
    }
}
