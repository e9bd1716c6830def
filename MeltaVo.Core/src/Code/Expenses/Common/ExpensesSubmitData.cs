/*
 * Carries the declaration id, assignment code and amount needed to submit an expense.
 */
namespace MeltaVo.Core.Code.Expenses.Common
{
    public class ExpensesSubmitData
    {
        public string DeclarationId { get; set; }
        public string AssignmentCode { get; set; }
        public double Amount { get; set; }
    }
}
