/*
 * Opens the schedule settings screen by handing SettingsScheduleViewModel to the base navigation,
 * and logs "schedulesettings" as the analytics target.
 */
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToScheduleSettingsCommand : AbstractNavigateToCommand
  {
    public NavigateToScheduleSettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsScheduleViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "schedulesettings";
  }
}
