using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// Weeks offered for claims.
    /// </summary>
    public class ExpensesWeekResponse
    {
        public List<ExpensesWeekJson> weeks { get; set; }
    }
}
