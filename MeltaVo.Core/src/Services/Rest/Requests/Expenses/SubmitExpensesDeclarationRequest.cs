/*
 * Submits a declaration together with an assignment code and an amount.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Expenses {
    public class SubmitExpensesDeclarationRequest {
        public string declarationId { get; set; }
        public string assignmentCode { get; set; }
        public double amount { get; set; }
    }
}
