
/*
 * Plain data holder with a single settable string property and no logic.
 */
namespace MeltaVo.Core.Code.Expenses.ExpensesOverview
{
    public class ExpensesOverviewNavigationParameter
    {
        public string UpdatedExpensesWeekAsJson { get; set; }
    }
}
