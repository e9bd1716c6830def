/*
 * Lets the user pick the number of schedule weeks from fixed choices of one, two, four or six.
 * Initialize fills NumberOfWeekItems with those four entries, then reads the stored setting and
 * selects the matching entry. A tap on an entry sends an analytics event and then stores the new
 * count as text through the user setting service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Settings.SettingsSchedule
{
    public class SettingsScheduleWeekViewModel : BaseViewModel
    {
        #region Private members
        private const int OneWeek = 1;
        private const int TwoWeeks = 2;
        private const int FourWeeks = 4;
        private const int SixWeeks = 6;
        private readonly IUserSettingService _userSettingService;
        #endregion
        #region Public properties

        public static string AnalyticsComponentName = ScreenAnalytics.ScheduleWeekSettings;

        public string ScreenTitle => TextService.Format(
            Messages.Messages.settingsschedule_week_screen_title,
            TextType.Title
        );

        public string ExplanationText => TextService.Format(
            Messages.Messages.settingsschedule_week_explanation_body,
            TextType.Body
        );

        /// <summary>
        /// The command takes object so it accepts any bound parameter, and the handler ignores
        /// anything that is not a week item.
        /// </summary>
        public IMvxAsyncCommand<object> ItemClickCommand => new MvxAsyncCommand<object>(ExecuteItemClickCommand);

        public MvxObservableCollection<ScheduleNumberOfWeeksSettingsItem> NumberOfWeekItems { get; } = new();

        private ScheduleNumberOfWeeksSettingsItem _selectedItem;

        /// <summary>
        /// The setter raises the change notification on every assignment, even when the same item
        /// is set again.
        /// </summary>
        public ScheduleNumberOfWeeksSettingsItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }
        #endregion
        #region Constructor

        public SettingsScheduleWeekViewModel(IUserSettingService userSettingService)
        {
           _userSettingService = userSettingService;
        }

        #endregion
        #region LifeCycle Methods

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();

            // The list must be filled before the lookup below, because the stored value is matched
            // against these entries.
            NumberOfWeekItems.ReplaceWith(new List<ScheduleNumberOfWeeksSettingsItem>()
            {
                new ScheduleNumberOfWeeksSettingsItem()
                {
                    ScheduleNumberOfWeeks = OneWeek
                },
                new ScheduleNumberOfWeeksSettingsItem()
                {
                    ScheduleNumberOfWeeks = TwoWeeks
                },
                new ScheduleNumberOfWeeksSettingsItem()
                {
                    ScheduleNumberOfWeeks = FourWeeks
                },
                new ScheduleNumberOfWeeksSettingsItem()
                {
                    ScheduleNumberOfWeeks = SixWeeks
                }
            });

            var numberOfWeeksSetting = await _userSettingService.GetNumberOfScheduleWeeksAsync();
            // A stored value other than 1, 2, 4 or 6 finds no match and leaves SelectedItem null.
            SelectedItem = NumberOfWeekItems.FirstOrDefault(x => x.ScheduleNumberOfWeeks == numberOfWeeksSetting);
        }
        #endregion
        #region Private methods
        /// <summary>
        /// The tapped item is not assigned to SelectedItem here; only the analytics event and the
        /// stored setting change.
        /// </summary>
        private async Task ExecuteItemClickCommand(Object week)
        {
            var selectedWeek = week as ScheduleNumberOfWeeksSettingsItem;

            if (selectedWeek is not null)
            {
                // The count is stored as decimal text, so FourWeeks becomes "4"; ToLower does not
                // change digits.
                var numberOfWeeks = selectedWeek.ScheduleNumberOfWeeks.ToString()?.ToLower();

                // The analytics parameter uses the item's own ToString rather than the week count,
                // and falls back to an empty string if that returns null.
                SendAnalytics(AnalyticsEvents.event_set_schedule_export_frequency,
                    new()
                {
                    {
                        AnalyticsEvents.parameter_toggle_name,
                        selectedWeek.ToString()?.ToLower() ?? string.Empty
                    }
                });


                // The setting is written only after the analytics call, and the write is awaited
                // before the command finishes.
                await _userSettingService.SetAsync(UserSettings.NumberOfScheduleWeeks, numberOfWeeks);
            }
        }
        #endregion
    }
}
