/*
 * Opens the online onboarding overview by passing OnlineOnboardingOverviewViewModel to the base
 * navigation, and records "onlineonboardingoverview" as the analytics target.
 */
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToOnboardingOverviewCommand : AbstractNavigateToCommand
  {
    public NavigateToOnboardingOverviewCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "onlineonboardingoverview";

    protected override Type GetViewModelType()
    {
      return typeof(OnlineOnboardingOverviewViewModel);
    }
  }
}
