using MeltaVo.Core.Services.Rest.Responses.Expenses;

namespace MeltaVo.Core.Services.Rest.Requests.Expenses
{
    /// <summary>
    /// Year and week are strings taken from the week model.
    /// </summary>
    public class StartExpensesDeclarationRequest
    {
        public ExpensesTypeJson expensesType { get; set; }
        public string year { get; set; }
        public string weekNumber { get; set; }
    }
}
