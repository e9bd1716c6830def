namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// resultType is mapped to SubmitExpensesDeclarationResultType.
    /// </summary>
    public class SubmitExpensesDeclarationResponse
    {
        public string resultType { get; set; }
    }
}
