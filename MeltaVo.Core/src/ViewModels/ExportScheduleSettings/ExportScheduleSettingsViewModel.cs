/*
 * Lets the user choose which device calendar schedules are exported to. The choice is shown as one
 * check-mark list with an entry per calendar and, when no local app calendar is listed, an option
 * to create one. LoadDataAsync fetches the calendars, restores the stored choice by ID and builds
 * the list. Tapping an entry runs SettingChanged, which checks it at once and opens a confirmation
 * box: confirming commits the choice or creates the local calendar and reloads, while cancelling
 * or closing puts the check marks back. The selection lives in two places that these steps keep in
 * step: SelectedCalendar, persisted through UserSettingService, and the ItemOn flags of the list
 * items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using Plugin.Calendars.Abstractions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
namespace MeltaVo.Core.ViewModels.ExportScheduleSettings
{
    [AllowedUserRole(UserRole.Iplan)]
    public class ExportScheduleSettingsViewModel : BaseViewModel, ITranslatedViewModel
    {
        /// <summary>
        /// Public and returned by GetAnalyticsComponentName; it is the first segment of every key
        /// built here, e.g. exportschedulesettings.item.selectcalendar.click.existingcalendar.
        /// </summary>
        public const string AnalyticsComponentName = "exportschedulesettings";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalitySelectCalendar = "selectcalendar";
        private const string AnalyticsFunctionalityCancelSelectCalendar = "cancelselectcalendar";
        private const string AnalyticsFunctionalityCloseSelectCalendar = "closeselectcalendar";
        private const string AnalyticsFunctionalityDeselectCalendar = "deselectcalendar";

        public override string ScreenTitle => Text.Get("schedule.export.settings.title");

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Filled by MvvmCross property injection; both services are used from LoadDataAsync
        /// onwards, so they must be set before it runs.
        /// </summary>
        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }

        [MvxInject]
        public ICalendarService CalendarService { get; set; }

        /// <summary>
        /// Within this class it is only ever reset to empty, by LoadDataAsync.
        /// </summary>
        private string mNotAvailableExplanationText = string.Empty;

        private bool mIsSettingSupported;
        private List<AppSettingCategory> mSettingItems;
        private List<Calendar> mCalendars;
        private Calendar mSelectedCalendar;
        private MvxCommand<AppSettingItem> mSettingChanged;


        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }

        public string NotAvailableExplanationText
        {
            get => mNotAvailableExplanationText;
            set
            {
                mNotAvailableExplanationText = value;
                RaisePropertyChanged(() => NotAvailableExplanationText);
            }
        }

        public bool IsSettingSupported
        {
            get => mIsSettingSupported;
            set
            {
                mIsSettingSupported = value;
                RaisePropertyChanged(() => IsSettingSupported);
            }
        }

        public List<AppSettingCategory> SettingItems
        {
            get => mSettingItems;
            set
            {
                mSettingItems = value;
                RaisePropertyChanged(() => SettingItems);
            }
        }

        public List<Calendar> Calendars
        {
            get => mCalendars;
            private set
            {
                mCalendars = value;
                RaisePropertyChanged(() => Calendars);
            }
        }

        /// <summary>
        /// The setter ignores null and any calendar whose ExternalID equals the current one. So it
        /// can never clear the selection, which is why ResetSelectedCalendar writes the field
        /// directly, and picking the same calendar again does not rewrite the stored setting. A new
        /// calendar is persisted by ExternalID before change notification is raised.
        /// </summary>
        public Calendar SelectedCalendar
        {
            get => mSelectedCalendar;
            private set
            {
                if (value == null || mSelectedCalendar?.ExternalID == value.ExternalID)
                    return;

                mSelectedCalendar = value;
                UserSettingService.SetAsync(UserSettings.SelectedCalendar, value.ExternalID);
                RaisePropertyChanged(() => SelectedCalendar);
            }
        }

        /// <summary>
        /// Order matters: calendars must be loaded before the stored ID is matched against them,
        /// and SelectedCalendar must be set before LoadSettings, which reads it to decide which
        /// item is checked. If the stored ID matches no calendar, the setter receives null and
        /// keeps any earlier selection.
        /// </summary>
        public async Task LoadDataAsync()
        {
            NotAvailableExplanationText = string.Empty;
            Calendars = await CalendarService.GetCalendarsAsync();
            string selectedCalendarId = await UserSettingService.GetAsync(UserSettings.SelectedCalendar);
            SelectedCalendar = Calendars?.FirstOrDefault(x => x.ExternalID == selectedCalendarId);
            LoadSettings();
        }

        /// <summary>
        /// Writes the backing field rather than SettingItems, so this method raises no change
        /// notification itself. It always produces exactly one ScheduleExport category, which the
        /// First() lookups elsewhere rely on; with Calendars null that category holds only the
        /// create option.
        /// </summary>
        private void LoadSettings()
        {
            mSettingItems = new List<AppSettingCategory>();

            var settings = new AppSettingCategory(AppSettingCategoryType.ScheduleExport, Text.Get("schedule.export.settings.listtitle"), Text.Get("schedule.export.settings.listmessage"), true, null);
            bool isFirstItem = true;
            if (Calendars != null)
            {
                foreach (Calendar calendar in Calendars)
                {
                    bool isSelected = SelectedCalendar?.ExternalID == calendar.ExternalID;

                    settings.Items.Add(new AppSettingItem(calendar.Name, calendar.ExternalID, SettingChangedCommand, true, isSelected, AppSettingItemType.CheckMark, isFirstItem));
                    // Only the first item added gets isFirstItem true; with no calendars, the
                    // create option becomes the first item.
                    isFirstItem = false;
                }
            }

            // The create option is added only when neither the current nor the legacy local
            // calendar name is among the listed calendars. For calendars [Home, Work], neither
            // name matches, so the list ends with the create option as a third item.
            if (!settings.Items.Any(x => x.Name == CalendarService.LocalCalendarName) &&
                !settings.Items.Any(x => x.Name == CalendarService.LegacyLocalCalendarName))
            {
                settings.Items.Add(new AppSettingItem(CalendarService.NewCalendarOptionText, CalendarService.NewCalendarId, SettingChangedCommand, true, false, AppSettingItemType.CheckMark, isFirstItem));
            }

            mSettingItems.Add(settings);
        }

        private IMvxCommand SettingChangedCommand =>
            mSettingChanged ?? (mSettingChanged = new MvxCommand<AppSettingItem>(SettingChanged));

        /// <summary>
        /// An item arriving with ItemOn set is checked alone at once, before the user confirms, so
        /// the confirm handler can find the chosen item by its flag. An item arriving switched off
        /// clears the selection only when it is the stored calendar; for any other item nothing
        /// happens.
        /// </summary>
        private void SettingChanged(AppSettingItem appSettingItem)
        {
            if (appSettingItem.ItemOn)
            {
                SetSelectedCalendarItem(appSettingItem);

                // The create option is recognised by its InfoParam, which LoadSettings set to
                // CalendarService.NewCalendarId.
                if (appSettingItem.InfoParam == CalendarService.NewCalendarId)
                {
                    var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalitySelectCalendar, AnalyticsActionType, "newcalendar" });
                    AnalyticsService.Send(analyticsKey);
                    var option = new MessageOption(Text.Get("schedule.export.settings.confirmnewcalendar.action"), OnConfirmCreateLocalCalendar);
                    var cancelOption = new MessageOption(Text.Get("actions.cancel.message"), OnCancelCreateLocalCalendar);
                    AppInteraction.ShowActionBox(Text.Get("schedule.export.settings.confirmnewcalendar.title"),
                                                 string.Format(Text.Get("schedule.export.settings.confirmnewcalendar.message"), CalendarService.LocalCalendarName),
                                                 option,
                                                 cancelOption,
                                                 OnCloseCreateLocalCalendar);
                }
                else
                {
                    var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalitySelectCalendar, AnalyticsActionType, "existingcalendar" });
                    AnalyticsService.Send(analyticsKey);
                    var option = new MessageOption(Text.Get("schedule.export.settings.confirmselectcalendar.action"), OnConfirmChangeSelectedCalendar);
                    var cancelOption = new MessageOption(Text.Get("actions.cancel.message"), OnCancelChangeSelectedCalendar);
                    AppInteraction.ShowActionBox(Text.Get("schedule.export.settings.confirmselectcalendar.title"),
                                                 string.Format(Text.Get("schedule.export.settings.confirmselectcalendar.message"), appSettingItem.Name),
                                                 option,
                                                 cancelOption,
                                                 OnCloseChangeSelectedCalendar);
                }
            }
            else if (appSettingItem.InfoParam == SelectedCalendar?.ExternalID)
            {
                // The flag only decides whether the analytics key ends in newcalendar or
                // existingcalendar.
                ResetSelectedCalendar(appSettingItem.InfoParam == CalendarService.NewCalendarId);
            }
        }

        private Task OnConfirmChangeSelectedCalendar()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalitySelectCalendar, AnalyticsActionType, "existingcalendar" });
            AnalyticsService.Send(analyticsKey);
            // Uses the item that SettingChanged left checked. If it matches no calendar, the
            // SelectedCalendar setter receives null and the old selection stays.
            var exportCategory = mSettingItems.FirstOrDefault(x => x.Category == AppSettingCategoryType.ScheduleExport);
            var selectedItem = exportCategory?.Items.FirstOrDefault(x => x.ItemOn);

            SelectedCalendar = Calendars?.FirstOrDefault(x => x.ExternalID == selectedItem?.InfoParam);

            return Task.CompletedTask;
        }

        private Task OnCancelChangeSelectedCalendar()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCancelSelectCalendar, AnalyticsActionType, "existingcalendar" });
            AnalyticsService.Send(analyticsKey);
            DeselectSelectedCalendar();
            return Task.CompletedTask;
        }

        private Task OnCloseChangeSelectedCalendar()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCloseSelectCalendar, AnalyticsActionType, "existingcalendar" });
            AnalyticsService.Send(analyticsKey);
            DeselectSelectedCalendar();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Undoes the early check made in SettingChanged by re-checking the stored calendar's item.
        /// With no stored calendar, originalItem stays null and no item is restored.
        /// </summary>
        private void DeselectSelectedCalendar()
        {
            AppSettingItem originalItem = null;
            if (SelectedCalendar != null)
            {
                AppSettingCategory exportCategory = mSettingItems.FirstOrDefault(x => x.Category == AppSettingCategoryType.ScheduleExport);
                originalItem = exportCategory?.Items.FirstOrDefault(x => x.InfoParam == SelectedCalendar.ExternalID);
            }

            SetSelectedCalendarItem(originalItem);
        }

        private async Task OnConfirmCreateLocalCalendar()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalitySelectCalendar, AnalyticsActionType, "newcalendar" });
            AnalyticsService.Send(analyticsKey);
            // The new calendar is stored as the selection before the list is reloaded, so the
            // reload reads it back; the lookup below is by name, not by ID.
            Calendar calendar = await CalendarService.CreateLocalCalendarAsync();
            await CalendarService.SetSelectedCalendarAsync(calendar);

            // LoadDataAsync rebuilds the list, so item objects held before this point are no
            // longer part of SettingItems.
            await LoadDataAsync();

            // The item is looked up by LocalCalendarName in the single category LoadSettings
            // always creates; if none is found, SetSelectedCalendarItem gets null and checks
            // nothing.
            var availableCalendarItem = SettingItems?.First().Items.FirstOrDefault(x => x.Name == CalendarService.LocalCalendarName);
            SetSelectedCalendarItem(availableCalendarItem);
        }

        private Task OnCancelCreateLocalCalendar()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCancelSelectCalendar, AnalyticsActionType, "newcalendar" });
            AnalyticsService.Send(analyticsKey);
            DeselectLocalCalendar();
            return Task.CompletedTask;
        }

        private Task OnCloseCreateLocalCalendar()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCloseSelectCalendar, AnalyticsActionType, "newcalendar" });
            AnalyticsService.Send(analyticsKey);
            DeselectLocalCalendar();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the create option is unchecked; the previously stored calendar's item, unchecked
        /// when the option was tapped, is not re-checked here, unlike in DeselectSelectedCalendar.
        /// </summary>
        private void DeselectLocalCalendar()
        {
            var newCalendarItem = SettingItems?.First().Items.FirstOrDefault(x => x.InfoParam == CalendarService.NewCalendarId);

            if (newCalendarItem != null)
            {
                newCalendarItem.ItemOn = false;
                RaisePropertyChanged(() => SettingItems);
            }
        }

        /// <summary>
        /// Unchecks every item, then sets the match to the negation of the argument's ItemOn. When
        /// the argument is the list's own item, as in the lookups above, its flag was just set
        /// false, so !false checks it: passing the Work item leaves only Work checked. A separate
        /// object with ItemOn true would leave its match unchecked. Change notification is raised
        /// once, after the loop.
        /// </summary>
        private void SetSelectedCalendarItem(AppSettingItem appSettingItem)
        {
            foreach (var cat in mSettingItems)
            {
                foreach (var item in cat.Items)
                {
                    item.ItemOn = false;
                    if (item.InfoParam == appSettingItem?.InfoParam)
                    {
                        item.ItemOn = !appSettingItem.ItemOn;
                    }
                }
            }
            RaisePropertyChanged(() => SettingItems);
        }

        /// <summary>
        /// Clears the backing field directly because the SelectedCalendar setter ignores null, and
        /// persists an empty string as the stored ID; no change notification is raised for
        /// SelectedCalendar.
        /// </summary>
        private void ResetSelectedCalendar(bool isNewCalendar)
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityDeselectCalendar, AnalyticsActionType, isNewCalendar ? "newcalendar" : "existingcalendar" });
            AnalyticsService.Send(analyticsKey);
            mSelectedCalendar = null;
            UserSettingService.SetAsync(UserSettings.SelectedCalendar, "");
        }

        /// <summary>
        /// Reruns LoadTranslations, the same step Prepare runs.
        /// </summary>
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            LoadTranslations();
        }

        public void LoadTranslations()
        { }
    }
}
