/*
 * Navigates to the home screen using HomeSubViewModel, and records "home" as the analytics target
 * of the navigation.
 */
using MeltaVo.Core.SubViewModels.Home;
using System;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToHomeCommand : AbstractNavigateToCommand
  {
    public NavigateToHomeCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(HomeSubViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "home";
  }
}
