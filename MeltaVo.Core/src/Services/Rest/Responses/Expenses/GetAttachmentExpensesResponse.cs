/*
 * Carries the content of an expense attachment as raw bytes.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class GetAttachmentExpensesResponse : BaseResponse {
        public byte[] data { get; set; }
    }
}
