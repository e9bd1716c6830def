namespace MeltaVo.Core.Services.Rest.Requests.Expenses
{
    /// <summary>
    /// Amount is sent as a string.
    /// </summary>
    public class SubmitExpensesDeclarationRequest
    {
        public string declarationId { get; set; }
        public string amount { get; set; }
        public string assignmentCode { get; set; }
    }
}
