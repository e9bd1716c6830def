/*
 * Opens the network tour by giving the base navigation NetworkTourViewModel, and records
 * "networktour" as the analytics target.
 */
using MeltaVo.Core.ViewModels.Tour;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToNetworkTourCommand : AbstractNavigateToCommand
  {
    public NavigateToNetworkTourCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(NetworkTourViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "networktour";
  }
}
