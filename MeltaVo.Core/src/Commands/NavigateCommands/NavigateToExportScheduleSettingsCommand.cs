/*
 * Opens the export schedule settings screen only after the user grants both calendar read and
 * calendar write permissions. Navigate first asks the permissions service for both permissions,
 * passing localized title, body and button texts for the prompt. It calls the base navigation only
 * when both come back Granted; otherwise it returns without navigating. The text service is
 * resolved once in the constructor, and the prompt texts are read from it each time they are used.
 */
using MeltaVo.Core.Utils;
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Settings.SettingsSchedule;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToExportScheduleSettingsCommand : AbstractNavigateToCommand
  {
    private readonly ITextService _textService;

    public NavigateToExportScheduleSettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
      _textService = DependencyUtils.Resolve<ITextService>();
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsExportScheduleViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "exportschedulesettings";

    private string _schedulePermissionButtonText =>
      _textService.Get("schedule.export.settings.askforpermissions.action");

    private string _schedulePermissionTitleText =>
      _textService.Get("schedule.export.settings.nopermissions.title");

    /// <summary>
    /// Puts the app name from "main.app.name" into the body text, so the name appears only if the
    /// body text has a {0} placeholder.
    /// </summary>
    private string _schedulePermissionMessagetext =>
      string.Format(_textService.Get("schedule.export.settings.askforpermissions.body"),
        _textService.Get("main.app.name"));

    protected override async Task Navigate()
    {
      if (await RequestCalendarPermissions())
      {
        await base.Navigate();
      }
    }

    private async Task<bool> RequestCalendarPermissions()
    {
      IPermissionsService permissionsService = DependencyUtils.Resolve<IPermissionsService>();
      var permissionsStatuses = await permissionsService.RequestPermissionsAsync(new AppPermission[] {
        AppPermission.CalendarRead,
        AppPermission.CalendarWrite
      },  _schedulePermissionTitleText, _schedulePermissionMessagetext, _schedulePermissionButtonText);
      // A permission missing from the returned map stays Unknown, which counts as not granted, so
      // a partial answer blocks navigation.
      AppPermissionStatus calendarReadPermissionStatus = AppPermissionStatus.Unknown;
      AppPermissionStatus calendarWritePermissionStatus = AppPermissionStatus.Unknown;
      if (permissionsStatuses.ContainsKey(AppPermission.CalendarRead))
      {
        calendarReadPermissionStatus = permissionsStatuses[AppPermission.CalendarRead];
      }
      if (permissionsStatuses.ContainsKey(AppPermission.CalendarWrite))
      {
        calendarWritePermissionStatus = permissionsStatuses[AppPermission.CalendarWrite];
      }
      return calendarReadPermissionStatus == AppPermissionStatus.Granted &&
             calendarWritePermissionStatus == AppPermissionStatus.Granted;
    }
  }
}
