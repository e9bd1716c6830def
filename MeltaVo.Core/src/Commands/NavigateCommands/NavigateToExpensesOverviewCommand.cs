/*
 * Opens the expenses overview by giving the base navigation command the ExpensesOverviewViewModel
 * type, and logs the target as "expensesoverview" in analytics.
 */
using MeltaVo.Core.Code.Expenses.ExpensesOverview;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToExpensesOverviewCommand : AbstractNavigateToCommand
  {
    public NavigateToExpensesOverviewCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(ExpensesOverviewViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "expensesoverview";
  }
}
