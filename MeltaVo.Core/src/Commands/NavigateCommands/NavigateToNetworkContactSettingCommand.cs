/*
 * Opens the network contact settings screen by passing SettingsNetworkViewModel to the base
 * navigation, and records "settingsnetwork" as the analytics target.
 */
using MeltaVo.Core.Code.Settings.SettingsNetwork;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToNetworkContactSettingCommand : AbstractNavigateToCommand
  {
    public NavigateToNetworkContactSettingCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsNetworkViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "settingsnetwork";
  }
}
