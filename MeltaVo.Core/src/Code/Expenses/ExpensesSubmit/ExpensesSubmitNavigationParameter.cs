/*
 * Carries a deleted attachment's document id between screens.
 */
using MeltaVo.Core.Code.Expenses.Common;

namespace MeltaVo.Core.Code.Expenses.ExpensesSubmit
{
    public class ExpensesSubmitNavigationParameter
    {
        public string DocumentIdOfDeletedAttachment { get; set; }
    }
}
