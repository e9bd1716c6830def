/*
 * Expense kinds. Travel has a Display description and Unknown has none.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public enum ExpensesType
    {
        [Display(Description = "TRAVEL")]
        Travel,
        Unknown
    }
}
