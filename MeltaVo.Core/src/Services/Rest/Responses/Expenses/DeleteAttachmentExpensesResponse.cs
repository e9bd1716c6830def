/*
 * Carries the result type of an attachment deletion.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class DeleteAttachmentExpensesResponse : BaseResponse {
        public string resultType { get; set; }
    }
}
