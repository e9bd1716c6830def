/*
 * Navigates to the network screen by handing NetworkSubViewModel to the base navigation, and
 * records "network" as the analytics target.
 */
using MeltaVo.Core.SubViewModels.Network;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToNetworkCommand : AbstractNavigateToCommand
  {
    public NavigateToNetworkCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(NetworkSubViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "network";
  }
}
