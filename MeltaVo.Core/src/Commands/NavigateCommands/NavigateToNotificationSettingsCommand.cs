/*
 * Shows the notification settings screen by handing SettingsNotificationsViewModel to the base
 * navigation, and logs "notificationsettings" as the analytics target.
 */
using MeltaVo.Core.Code.Settings.SettingsNotifications;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToNotificationSettingsCommand : AbstractNavigateToCommand
  {
    public NavigateToNotificationSettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsNotificationsViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "notificationsettings";
  }
}
