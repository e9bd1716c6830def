/*
 * Shows the security settings screen by handing SettingsSecurityViewModel to the base navigation,
 * and logs "settingssecurity" as the analytics target.
 */
using MeltaVo.Core.Code.Settings.SettingsSecurity;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToSecuritySettingsCommand : AbstractNavigateToCommand
  {
    public NavigateToSecuritySettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsSecurityViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "settingssecurity";
  }
}
