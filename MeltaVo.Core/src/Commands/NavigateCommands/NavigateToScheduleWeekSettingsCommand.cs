/*
 * Opens the weekly schedule settings screen by passing SettingsScheduleWeekViewModel to the base
 * navigation, and records "scheduleweeksettings" as the analytics target.
 */
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToScheduleWeekSettingsCommand : AbstractNavigateToCommand
  {
    public NavigateToScheduleWeekSettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsScheduleWeekViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "scheduleweeksettings";
  }
}
