/*
 * Lets the user choose how many weeks the schedule shows: one, two, four or six. Initialize reads
 * the stored count and builds four toggle items, each bound to its own click command. It then
 * switches on the item that matches the stored value. Each click passes its week count to
 * HandleWeekClicked, which logs analytics, moves the on flag to the clicked item and saves the
 * count in the background. GetIndexForWeek is the only mapping between week counts and list
 * positions, so the item order in Initialize must match it.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Model.Analytics;

namespace MeltaVo.Core.ViewModels.ScheduleSettings
{
    [AllowedUserRole(UserRole.Iplan)]
    public class ScheduleWeekSettingsViewModel : BaseViewModel
    {
        public const string AnalyticsComponentName = "scheduleweeksettings";
        private const string _analyticsChangeWeekKey = "scheduleweeksettings.button.changeweek.click";
        private readonly IUserSettingService _userSettingService;
        private string _oneWeekText => Text.Get("schedule.week.settings.week.one");
        private string _twoWeeksText => Text.Get("schedule.week.settings.week.two");
        private string _fourWeeksText => Text.Get("schedule.week.settings.week.four");
        private string _sixWeeksText => Text.Get("schedule.week.settings.week.six");

        public override string ScreenTitle => Text.Get("schedule.week.settings.screentitle");
        public string ExplanationText => Text.Get("schedule.week.settings.explanation.text");

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Starts empty and is assigned once by Initialize; later clicks change its items in place
        /// rather than assigning a new list.
        /// </summary>
        private List<AllAppSettingItem> _numberOfWeekItems = new List<AllAppSettingItem>();
        public List<AllAppSettingItem> NumberOfWeekItems
        {
            get => _numberOfWeekItems;
            set
            {
                _numberOfWeekItems = value;
                RaisePropertyChanged(() => NumberOfWeekItems);
            }
        }

        public ScheduleWeekSettingsViewModel(IUserSettingService userSettingService)
        {
            _userSettingService = userSettingService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            var numberOfWeeksSetting = await _userSettingService.GetNumberOfScheduleWeeksAsync();
            // An unrecognised stored value falls back to index 1, so a stored 3, for example,
            // shows two weeks as selected.
            var itemOnIndex = GetIndexForWeek(numberOfWeeksSetting);

            // The order of these four items must match GetIndexForWeek: positions 0 to 3 stand for
            // 1, 2, 4 and 6 weeks.
            var items = new List<AllAppSettingItem>{
                new AllAppSettingItem(_oneWeekText, true, false, null, new MvxCommand(OneWeekClicked)),
                new AllAppSettingItem(_twoWeeksText, true, false, null, new MvxCommand(TwoWeeksClicked)),
                new AllAppSettingItem(_fourWeeksText, true, false, null, new MvxCommand(FourWeeksClicked)),
                new AllAppSettingItem(_sixWeeksText, true, false, null, new MvxCommand(SixWeeksClicked))
            };
            items[itemOnIndex].ItemOn = true;
            NumberOfWeekItems = items;
        }

        private void OneWeekClicked()
        {
            HandleWeekClicked(1);
        }

        private void TwoWeeksClicked()
        {
            HandleWeekClicked(2);
        }

        private void FourWeeksClicked()
        {
            HandleWeekClicked(4);
        }

        private void SixWeeksClicked()
        {
            HandleWeekClicked(6);
        }

        private void HandleWeekClicked(int week)
        {
            // The week count goes out as the analytics label, so picking four weeks sends label
            // "4" with the change-week key.
            var analyticsOverride = new AnalyticsOverrideDictionary { { "override.label", week.ToString() } };
            AnalyticsService.Send(_analyticsChangeWeekKey, analyticsOverride);

            var index = GetIndexForWeek(week);
            // Clearing every flag first leaves exactly one item switched on.
            NumberOfWeekItems.ForEach(x => x.ItemOn = false);
            NumberOfWeekItems[index].ItemOn = true;

            // The save is not awaited, so the new selection shows without waiting for it to
            // finish.
            Task.Run(async () =>
            {
                await _userSettingService.SetAsync(UserSettings.NumberOfScheduleWeeks, week.ToString());
            });

            // The list instance is unchanged, so its setter never runs; this raise tells bindings
            // that the items inside it changed.
            RaisePropertyChanged(() => NumberOfWeekItems);
        }

        /// <summary>
        /// Maps 1, 2, 4 and 6 to positions 0 to 3; any other count maps to position 1, the two-week
        /// item.
        /// </summary>
        private int GetIndexForWeek(int week)
        {
            switch (week)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 4:
                    return 2;
                case 6:
                    return 3;
                default:
                    return 1;
            }
        }
    }
}
