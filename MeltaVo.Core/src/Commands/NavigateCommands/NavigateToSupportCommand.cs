/*
 * Opens the support screen, passing SupportViewModel to the base navigation and recording
 * "support" as the analytics target.
 */
using MeltaVo.Core.ViewModels.Support;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToSupportCommand : AbstractNavigateToCommand
  {
    public NavigateToSupportCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SupportViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "support";
  }
}
