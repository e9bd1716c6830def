/*
 * Navigates to the health overview, passing HealthOverviewSubViewModel to the base navigation and
 * recording "healthoverview" as the analytics target.
 */
using MeltaVo.Core.Code.Health.HealthOverview;
using System;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToHealthCommand : AbstractNavigateToCommand
  {
    public NavigateToHealthCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType() => typeof(HealthOverviewSubViewModel);

    protected override string AnalyticsNavigateToWhat => "healthoverview";
  }
}
