/*
 * Holds a single string meant to carry an expenses week as JSON when navigating between screens.
 */
namespace MeltaVo.Core.Code.Expenses.ExpensesWeekSelection
{
    public class ExpensesWeekSelectionNavigationParameter
    {
        public string ExpensesWeekAsJson { get; set; }
    }
}
