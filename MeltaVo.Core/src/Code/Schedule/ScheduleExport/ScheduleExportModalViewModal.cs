/*
 * Runs a two-step export modal whose tabs are the two step sub-views. When step one signals next,
 * the modal asks for calendar read and write permissions and moves to step two only if both are
 * granted. Close messages from either step dismiss the whole modal when cancelled, or otherwise
 * step back through the base back command. Both reactions are posted to the main thread.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using System;
using System.Collections.Generic;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar.Messages;
using TextService = MeltaVo.Core.Code.Common.Services.Text.TextService;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport
{
    using Messages = MeltaVo.Core.Messages.Messages;

    [Modal]
    public class ScheduleExportModalViewModal : BaseMultiPageModalViewModel
    {
        private readonly IPermissionsService _permissionsService;
        private readonly ITextService _textService;
        public const string StorageKeyChosenExportPeriod = "StorageKeyChosenExportPeriod";

        /// <summary>
        /// The permission dialog strings are computed properties, so each read formats the message
        /// again through the text service.
        /// </summary>
        private string _schedulePermissionButtonText => _textService.Format(Messages.settingsschedule_overview_askforpermissions_action, Code.Common.Services.Text.TextType.Action);
        
        private string _schedulePermissionTitleText => _textService.Format(Messages.settingsschedule_overview_askforpermissions_title, Code.Common.Services.Text.TextType.Title);
        
        /// <summary>
        /// The body message takes the formatted app name as its format argument.
        /// </summary>
        private string _schedulePermissionMessagetext => _textService.Format(Messages.settingsschedule_overview_askforpermissions_body, Code.Common.Services.Text.TextType.Body, _textService.Format(Messages.main_app_name, Code.Common.Services.Text.TextType.Default));


        public override string GetAnalyticsComponentName() => "schedule";
        
        public ScheduleExportModalViewModal(IPermissionsService permissionsService, ITextService textService)
        {
            _permissionsService = permissionsService;
            _textService = textService;
        }
        
        /// <summary>
        /// Tabs is set first so that later index lookups find both steps. Both sub-views are then
        /// navigated to in parallel, and a fixed 100 ms pause runs before TabsLoaded is set and the
        /// initial tab is shown.
        /// </summary>
        protected override async Task LoadTabsAsync()
        {
            Tabs = ImmutableList.Create<Type>(typeof(ScheduleExportStepOneModalSubViewModal),
                typeof(ScheduleExportStepTwoModalSubViewModal));

            var tasks = new List<Task>()
            {
                NavigationService.Navigate<ScheduleExportStepOneModalSubViewModal>(),
                NavigationService.Navigate<ScheduleExportStepTwoModalSubViewModal>()
            };
            await Task.WhenAll(tasks); //NavigationService should be done before populating tabs is complete
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            TabsLoaded = true;
            await ShowInitialTab();
        }

        protected override void OnCloseParent(SubViewCloseParentMessage message)
        {
            base.OnCloseParent(message);

            // Only the modal's own two steps are handled here; other senders get just the base
            // behaviour. A cancelled close shuts the modal outright, while a normal close falls
            // back to the base back command.
            if (message.Sender is ScheduleExportStepOneModalSubViewModal || message.Sender is ScheduleExportStepTwoModalSubViewModal)
            {
                ThreadHelper.InvokeOnMainThread(async () =>
                {
                    if (message.Cancelled)
                    {
                        await NavigationService.Close(this);
                    }
                    else
                    {
                        await ExecuteBackCommand();
                    }
                });
            }
        }

        protected override void OnNextStep(SubViewNextStepMessage message)
        {
            base.OnNextStep(message);

            // Only step one moves forward. If either calendar permission is refused, CurrentIndex
            // is left unchanged and the user stays on step one.
            if (message.Sender is ScheduleExportStepOneModalSubViewModal)
            {
                ThreadHelper.InvokeOnMainThread(async () =>
                {
                    if (await RequestCalendarPermissions())
                    {
                        CurrentIndex = Tabs.IndexOf(typeof(ScheduleExportStepTwoModalSubViewModal));
                    }
                });
            }
        }
        
        /// <summary>
        /// Read and write are requested together with the dialog texts. A permission missing from
        /// the returned dictionary stays Unknown and counts as not granted. Example: a result
        /// holding only {CalendarRead: Granted} leaves write as Unknown, so the method returns
        /// false.
        /// </summary>
        private async Task<bool> RequestCalendarPermissions()
        {
            Dictionary<AppPermission, AppPermissionStatus> permissionsStatuses = await _permissionsService.RequestPermissionsAsync(
                new[]
                {
                    AppPermission.CalendarRead,
                    AppPermission.CalendarWrite
                }, 
                _schedulePermissionTitleText, _schedulePermissionMessagetext, _schedulePermissionButtonText, false);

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

            return calendarReadPermissionStatus == AppPermissionStatus.Granted 
                   && calendarWritePermissionStatus == AppPermissionStatus.Granted;
        }
    }
}
