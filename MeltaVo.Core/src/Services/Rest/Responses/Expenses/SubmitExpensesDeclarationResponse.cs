/*
 * Carries the result type of a declaration submission.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class SubmitExpensesDeclarationResponse : BaseResponse {
        public string resultType { get; set; }
    }
}
