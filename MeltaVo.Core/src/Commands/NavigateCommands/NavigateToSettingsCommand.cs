/*
 * Navigates to the settings overview using SettingsOverviewSubViewModel, and records
 * "settingsoverview" as the analytics target.
 */
using MeltaVo.Core.Code.Settings.SettingsOverview;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToSettingsCommand : AbstractNavigateToCommand
  {
    public NavigateToSettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType() => typeof(SettingsOverviewSubViewModel);

    protected override string AnalyticsNavigateToWhat => "settingsoverview";
  }
}
