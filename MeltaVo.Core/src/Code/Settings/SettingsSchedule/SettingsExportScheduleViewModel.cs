/*
 * Lets the user choose the device calendar the schedule is exported to, or create a local calendar
 * for it. Initialize builds a flat list from the calendar service and checks the entry whose id
 * matches the stored setting. Clicking an entry moves the check mark and opens a confirmation
 * dialog. Confirming stores the id and makes that entry the current calendar, while cancelling or
 * closing moves the check back to the current calendar. CurrentCalendar tracks the persisted
 * choice, and SelectedCalendar tracks the entry clicked last.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Plugin.Calendars.Abstractions;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Settings.SettingsSchedule
{
    public class SettingsExportScheduleViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.SettingsExportSchedule;

        private readonly IUserSettingService _userSettingService;
        private readonly ICalendarService _calendarService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Each dialog text is formatted again through the text service on every access.
        /// </summary>
        private string _dialogCreateCalendarTitleText => TextService.Format(Messages.Messages.settingsschedule_export_confirmnewcalendar_title, TextType.Title);
        private string _dialogCreateCalendarBodyText => TextService.Format(Messages.Messages.settingsschedule_export_confirmnewcalendar_body, TextType.Body);
        private string _dialogConfirmNewCalendarText => TextService.Format(Messages.Messages.settingsschedule_export_confirmnewcalendar_button_action, TextType.Action);
        private string _dialogSelectCalendarTitleText => TextService.Format(Messages.Messages.settingsschedule_export_confirmselectcalendar_title, TextType.Title);
        private string _dialogSelectCalendarBodyText => TextService.Format(Messages.Messages.settingsschedule_export_confirmselectcalendar_body, TextType.Body);
        private string _dialogConfirmSelectCalendarText => TextService.Format(Messages.Messages.settingsschedule_export_confirmselectcalendar_button_action, TextType.Action);
        private string _dialogCancelText => TextService.Format(Messages.Messages.settingsschedule_export_dialog_cancel_action, TextType.Action);

        /// <summary>
        /// _currentCalendar holds the entry matching the stored setting, and _selectedCalendar
        /// holds the entry that was clicked last.
        /// </summary>
        private AppSettingItem _currentCalendar;
        private AppSettingItem _selectedCalendar;

        /// <summary>
        /// Each read builds a new command, so every entry made in UpdateCalendarItems gets its own
        /// instance bound to the same handler.
        /// </summary>
        private IMvxAsyncCommand<AppSettingItem> CalendarItemClickCommand => new MvxAsyncCommand<AppSettingItem>(ExecuteCalendarItemClickCommandAsync);

        public string ScreenTitle => TextService.Format(Messages.Messages.settingsschedule_export_title, Code.Common.Services.Text.TextType.Title);
        public string ExportScheduleTitleText => TextService.Format(Messages.Messages.settingsschedule_export_description_title, Code.Common.Services.Text.TextType.Title);
        public string ExportScheduleBodyText => TextService.Format(Messages.Messages.settingsschedule_export_description_body, Code.Common.Services.Text.TextType.Body);

        public Color TitleColor => ColorSets.BrandColor;

        public MvxObservableCollection<AppSettingItem> CalendarItems { get; } = new MvxObservableCollection<AppSettingItem>();

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public AppSettingItem CurrentCalendar
        {
            get => _currentCalendar;
            set
            {
                _currentCalendar = value;
                RaisePropertyChanged(() => CurrentCalendar);
            }
        }

        public AppSettingItem SelectedCalendar
        {
            get => _selectedCalendar;
            set
            {
                _selectedCalendar = value;
                RaisePropertyChanged(() => SelectedCalendar);
            }
        }

        public SettingsExportScheduleViewModel(
            IUserSettingService userSettingService,
            ICalendarService calendarService,
            IDialogService dialogService)
        {
            _userSettingService = userSettingService;
            _calendarService = calendarService;
            _dialogService = dialogService;
        }

        public override async System.Threading.Tasks.Task Initialize()
        {
            // The list must be built before SetCurrentCalendarItem runs, because that method
            // searches CalendarItems for the stored id.
            await base.Initialize();
            await UpdateCalendarItems();
            SetCurrentCalendarItem(await _userSettingService.GetAsync(UserSettings.SelectedCalendar));
        }

        private async System.Threading.Tasks.Task UpdateCalendarItems()
        {
            // The list is cleared first so that a rebuild, such as the one after a local calendar
            // is created, does not add entries twice.
            CalendarItems.Clear();
            var calendars = await _calendarService.GetCalendarsAsync();
            // The category carries the section title and body text and is later placed at the head
            // of the flat list.
            var appSettingsCategory = new AppSettingCategory(AppSettingCategoryType.ScheduleExport, ExportScheduleTitleText, null, null, ExportScheduleBodyText, true, true);
            // Only the first entry added to the category gets a true flag. When there are no
            // calendars, that entry is the new-calendar option.
            var isfirst = true;
            if (calendars != null)
            {
                foreach (var calendar in calendars)
                {
                    // Each entry shows the calendar name and carries its ExternalID as InfoParam,
                    // which every later lookup compares against.
                    appSettingsCategory.Items.Add(new AppSettingItem(calendar.Name, calendar.ExternalID, CalendarItemClickCommand, true, false, AppSettingItemType.CheckMark, isfirst, false));
                    isfirst = false;
                }
            }

            // The create option is appended when the service returns no list, or when no calendar
            // has either the local or the legacy local name. For example, calendars named only
            // "Work" and "Home" get the option, while a list containing the local name does not.
            if (calendars == null || (calendars.All(x => x.Name != _calendarService.LocalCalendarName) && calendars.All(x => x.Name != _calendarService.LegacyLocalCalendarName)))
            {
                appSettingsCategory.Items.Add(new AppSettingItem(_calendarService.NewCalendarOptionText, _calendarService.NewCalendarId, CalendarItemClickCommand, true, false, AppSettingItemType.CheckMark, isfirst, false));
            }
            // CalendarItems holds the category followed by its entries in one flat list, so loops
            // over CalendarItems also visit the category.
            CalendarItems.Add(appSettingsCategory);
            CalendarItems.AddRange(appSettingsCategory.Items);
        }

        private async System.Threading.Tasks.Task ExecuteCalendarItemClickCommandAsync(AppSettingItem appSettingItem)
        {
            SendAnalytics(AnalyticsEvents.event_set_schedule_export_calendar);
            SelectedCalendar = appSettingItem;
            // ItemOn is read as it stands when the command runs. When it is false, no dialog opens
            // and only the check below applies.
            if (appSettingItem.ItemOn)
            {
                ToggleSelectedCalendar(appSettingItem);

                // The create option is recognised by its id, NewCalendarId, rather than by its
                // position in the list.
                if (appSettingItem.InfoParam == _calendarService.NewCalendarId)
                {
                    await ShowCreateCalendarDialog();
                }
                else
                {
                    await ShowSelectCalendarDialog();
                }
            }

            // This is a reference comparison. Clicking the entry that is already current clears
            // both CurrentCalendar and the stored setting. Entries from an earlier build never
            // match, because a rebuild creates new instances.
            if (SelectedCalendar == CurrentCalendar)
            {
                await ResetSelectedCalendar(appSettingItem.InfoParam == _calendarService.NewCalendarId);
            }
        }

        private Task ShowCreateCalendarDialog()
        {
            // The dialog call is not awaited, so this returns at once. The create, cancel and
            // close callbacks do all of the follow-up work.
            _dialogService.ShowDoubleButtonDialog(new DialogSettings()
                {
                    TitleText = _dialogCreateCalendarTitleText,
                    BodyText = string.Format(_dialogCreateCalendarBodyText, _calendarService.LocalCalendarName),
                    PositiveButtonText = _dialogConfirmNewCalendarText,
                    NegativeButtonText = _dialogCancelText
                },
                OnConfirmCreateLocalCalendar,
                OnCancelCreateLocalCalendar,
                OnCloseCreateLocalCalendar);
            return Task.CompletedTask;
        }

        private async Task ShowSelectCalendarDialog()
        {
            // Unlike the create dialog, this call is awaited. Its body text names the clicked
            // calendar.
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings()
                {
                    TitleText = _dialogSelectCalendarTitleText,
                    BodyText = string.Format(_dialogSelectCalendarBodyText, SelectedCalendar.Name),
                    PositiveButtonText = _dialogConfirmSelectCalendarText,
                    NegativeButtonText = _dialogCancelText
                },
                OnConfirmSelectCalendar,
                OnCancelSelectCalendar,
                OnCloseSelectCalendar);
        }
        
        private async Task OnConfirmCreateLocalCalendar(bool args)
        {
            // The new calendar is created, then marked as selected in the calendar service. After
            // that the list is rebuilt so the new calendar appears, which also drops the create
            // option because a calendar now has the local name.
            var localCalendar = await _calendarService.CreateLocalCalendarAsync();
            await _calendarService.SetSelectedCalendarAsync(localCalendar);
            await UpdateCalendarItems();
            // The rebuilt list holds new instances, so the entry to check is found again by the
            // local calendar name.
            ToggleSelectedCalendar(CalendarItems?.FirstOrDefault(x => x.Name == _calendarService.LocalCalendarName));
        }

        /// <summary>
        /// Cancel and close share one outcome: the check mark returns to the current calendar.
        /// </summary>
        private Task OnCancelCreateLocalCalendar(bool args)
        {
            DeselectSelectedCalendar();
            return Task.CompletedTask;
        }

        private Task OnCloseCreateLocalCalendar()
        {
            DeselectSelectedCalendar();
            return Task.CompletedTask;
        }
        
        private async Task OnConfirmSelectCalendar(bool args)
        {
            // The clicked entry's id, which is the calendar's ExternalID, is stored first. Only
            // then does that entry become the current calendar.
            await _userSettingService.SetAsync(UserSettings.SelectedCalendar, SelectedCalendar.InfoParam);
            CurrentCalendar = SelectedCalendar;
        }

        private Task OnCancelSelectCalendar(bool args)
        {
            DeselectSelectedCalendar();
            return Task.CompletedTask;
        }

        private Task OnCloseSelectCalendar()
        {
            DeselectSelectedCalendar();
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Takes the first entry whose id matches. If none matches, CurrentCalendar becomes null
        /// and every entry ends unchecked.
        /// </summary>
        private void SetCurrentCalendarItem(string selectedCalendarId)
        {
            CurrentCalendar = CalendarItems?.FirstOrDefault(x => x.InfoParam == selectedCalendarId);
            foreach (var calendarItem in CalendarItems)
            {
                calendarItem.ItemOn = false;
                if (calendarItem.InfoParam == selectedCalendarId)
                {
                    calendarItem.ItemOn = true;
                }
            }
            // Raised for the whole collection so that bindings re-read the list after the check
            // marks change.
            RaisePropertyChanged(() => CalendarItems);
        }

        private void ToggleSelectedCalendar(AppSettingItem appSettingItem)
        {
            // Every entry is cleared first. Entries sharing the argument's id then get the
            // negation of the argument's ItemOn, read after that clear. So when the argument is
            // itself in the list, its value reads false and it ends up checked.
            foreach (var calendarItem in CalendarItems)
            {
                calendarItem.ItemOn = false;
                if (calendarItem.InfoParam == appSettingItem?.InfoParam)
                {
                    calendarItem.ItemOn = !appSettingItem.ItemOn;
                }
            }
            RaisePropertyChanged(() => CalendarItems);
        }

        private void DeselectSelectedCalendar()
        {
            AppSettingItem currentItem = null;
            if (CurrentCalendar != null)
            {
                // The current calendar is looked up again by id rather than by reference, because
                // the list may have been rebuilt since it was set.
                currentItem = CalendarItems?.FirstOrDefault(x => x.InfoParam == CurrentCalendar.InfoParam);
            }

            ToggleSelectedCalendar(currentItem);
        }

        private async System.Threading.Tasks.Task ResetSelectedCalendar(bool isNewCalendar)
        {
            // Clears the current calendar and the persisted selection together, so the next
            // Initialize leaves no entry checked.
            CurrentCalendar = null;
            await _userSettingService.SetAsync(UserSettings.SelectedCalendar, string.Empty);
        }
    }
}
