/*
 * Shows the timesheet overview by passing TimeSheetOverviewSubViewModel to the base navigation,
 * and records "timesheetoverview" as the analytics target.
 */
using MeltaVo.Core.SubViewModels.TimeSheet;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToTimesheetsOverviewCommand : AbstractNavigateToCommand
  {
    public NavigateToTimesheetsOverviewCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(TimeSheetOverviewSubViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "timesheetoverview";
  }
}
