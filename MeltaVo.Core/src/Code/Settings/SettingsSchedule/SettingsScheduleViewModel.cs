/*
 * Drives the schedule settings screen and its two rows: schedule export and week settings. The
 * export row first asks the permissions service for calendar read and write access, passing
 * localized title, body and button texts. It navigates to the export screen only when both
 * permissions come back Granted. The week row navigates straight to its screen. Labels, icon names
 * and colors are computed properties that are formatted or built again on each read.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Settings.SettingsSchedule
{
    public class SettingsScheduleViewModel : BaseViewModel
    {
        #region Private members

        private readonly IPermissionsService _permissionsService;

        #endregion

        #region Public properties

        public static string AnalyticsComponentName => ScreenAnalytics.SettingsSchedule;

        private string _schedulePermissionTitleText => TextService.Format(
            Messages.Messages.settingsschedule_overview_askforpermissions_title,
            TextType.Title
        );

        /// <summary>
        /// The app name is passed as the format argument, so the permission body can mention the
        /// app.
        /// </summary>
        private string _schedulePermissionMessagetext => TextService.Format(
            Messages.Messages.settingsschedule_overview_askforpermissions_body,
            TextType.Body,
            TextService.Format(Messages.Messages.main_app_name)
        );

        private string _schedulePermissionButtonText => TextService.Format(
            Messages.Messages.settingsschedule_overview_askforpermissions_action,
            TextType.Action
        );

        public string ScreenTitle => TextService.Format(
            Messages.Messages.settingsschedule_overview_title,
            TextType.Title
        );

        public string ExportScheduleItemTitleText => TextService.Format(
            Messages.Messages.settingsschedule_overview_scheduleexport_item_action,
            TextType.Action
        );

        public string ScheduleWeekSettingsItemTitleText => TextService.Format(
            Messages.Messages.settingsschedule_overview_scheduleweek_item_action,
            TextType.Action
        );

        public string ImageResourceRight => "arrows_chevron_right";
        public string ImageResourceExportSchedule => "basic_calendar_export";
        public string ImageResourceWeekSettings => "basic_calendar";

        public Color ListItemColor => ColorSets.BrandColor;

        /// <summary>
        /// The override is built from the brand color, a grey, and the brand color again, and a new
        /// value is created on each read.
        /// </summary>
        public Color ListItemTextTintColor => new OpcoOverrideColor(
            ColorSets.BrandColor,
            RalrenorColors.UIGrey60,
            ColorSets.BrandColor
        );

        /// <summary>
        /// Each read returns a new command instance around the same handler.
        /// </summary>
        public IMvxAsyncCommand ExportScheduleCommand => new MvxAsyncCommand(ExecuteExportScheduleCommandAsync);

        public IMvxAsyncCommand ScheduleWeekSettingsCommand =>
            new MvxAsyncCommand(ExecuteNavigateToScheduleWeekSettingsCommandAsync);

        #endregion

        #region Constructor

        public SettingsScheduleViewModel(IPermissionsService permissionsService)
        {
            _permissionsService = permissionsService;
        }

        #endregion

        #region Public methods

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        #region Private methods

        /// <summary>
        /// A refused or partial permission result ends the command quietly, with no navigation and
        /// no message from this method.
        /// </summary>
        private async Task ExecuteExportScheduleCommandAsync()
        {
            //run permissions
            var calendarPermGranted = await RequestCalendarPermissions();

            if (calendarPermGranted)
            {
                await NavigationService.Navigate<SettingsExportScheduleViewModel>();
            }
        }

        private async Task ExecuteNavigateToScheduleWeekSettingsCommandAsync()
        {
            await NavigationService.Navigate<SettingsScheduleWeekViewModel>();
        }

        private async Task<bool> RequestCalendarPermissions()
        {
            // Both calendar permissions are requested in one call, together with the texts the
            // service can show the user.
            var permissionsStatuses = await _permissionsService.RequestPermissionsAsync(
                new[] {AppPermission.CalendarRead, AppPermission.CalendarWrite},
                _schedulePermissionTitleText,
                _schedulePermissionMessagetext,
                _schedulePermissionButtonText
            );

            // Both statuses start as Unknown, so a permission missing from the returned dictionary
            // counts as not granted instead of throwing on lookup.
            var calendarReadPermissionStatus = AppPermissionStatus.Unknown;
            var calendarWritePermissionStatus = AppPermissionStatus.Unknown;

            if (permissionsStatuses.ContainsKey(AppPermission.CalendarRead))
            {
                calendarReadPermissionStatus = permissionsStatuses[AppPermission.CalendarRead];
            }

            if (permissionsStatuses.ContainsKey(AppPermission.CalendarWrite))
            {
                calendarWritePermissionStatus = permissionsStatuses[AppPermission.CalendarWrite];
            }

            // Both permissions must be Granted. For example, read Granted with write missing from
            // the result leaves write as Unknown, and the method returns false.
            return calendarReadPermissionStatus == AppPermissionStatus.Granted &&
                   calendarWritePermissionStatus == AppPermissionStatus.Granted;
        }

        #endregion
    }
}
