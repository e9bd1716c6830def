using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// Assignment list for a declaration.
    /// </summary>
    public class GetAssignmentsExpensesResponse
    {
        public List<ExpensesAssignmentJson> assignments { get; set; }
    }
}
