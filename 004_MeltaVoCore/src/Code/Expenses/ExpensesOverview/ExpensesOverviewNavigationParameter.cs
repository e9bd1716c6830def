using MeltaVo.Core.Code.TimeRegistration.Dtos;
using MeltaVo.Core.Enums.LogAssignmentApi;

namespace MeltaVo.Core.Code.Expenses.ExpensesOverview
{
    public class ExpensesOverviewNavigationParameter
    {
        public string UpdatedExpensesWeekAsJson { get; set; }
    }
}
