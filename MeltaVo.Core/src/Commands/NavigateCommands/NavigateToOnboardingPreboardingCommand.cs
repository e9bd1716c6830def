/*
 * Opens the preboarding introduction screen, passing PreboardingIntroductionViewModel to the base
 * navigation and recording "preboardingintroduction" as the analytics target.
 */
using MeltaVo.Core.Code.Onboarding.Preboarding;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToOnboardingPreboardingCommand : AbstractNavigateToCommand
  {
    public NavigateToOnboardingPreboardingCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "preboardingintroduction";

    protected override Type GetViewModelType()
    {
      return typeof(PreboardingIntroductionViewModel);
    }
  }
}
