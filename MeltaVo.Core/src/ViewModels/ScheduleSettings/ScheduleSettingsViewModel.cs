/*
 * Builds the settings menu for planning users as two entries, one for export settings and one for
 * week settings. Initialize creates the entries and publishes them through ScheduleItems. Each
 * entry's command comes from the injected factory, which is given the target screen and this
 * screen's component name.
 */
using System.Collections.Generic;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Services;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Analytics;

namespace MeltaVo.Core.ViewModels.ScheduleSettings
{
    /// <summary>
    /// Only planning users reach this menu and the week screen it links to.
    /// </summary>
    [AllowedUserRole(UserRole.Iplan)]
    public class ScheduleSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// This one value is returned by GetAnalyticsComponentName and also passed to every command
        /// built in Initialize, so changing it affects both.
        /// </summary>
        public const string AnalyticsComponentName = "schedulesettings";
        private readonly INavigationCommandFactory _navigationCommandFactory;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override string ScreenTitle => Text.Get("schedule.settings.screentitle");

        /// <summary>
        /// Starts as an empty list rather than null, so a binding read before Initialize finds no
        /// entries.
        /// </summary>
        private List<AllAppSettingItem> _scheduleItems = new List<AllAppSettingItem>();
        public List<AllAppSettingItem> ScheduleItems
        {
            get => _scheduleItems;
            set
            {
                // The setter raises the notice only on assignment, so changing the list in place
                // would not refresh the view.
                _scheduleItems = value;
                RaisePropertyChanged(() => ScheduleItems);
            }
        }

        /// <summary>
        /// Initialize dereferences this factory, so it must not be null.
        /// </summary>
        public ScheduleSettingsViewModel(INavigationCommandFactory navigationCommandFactory)
        {
            _navigationCommandFactory = navigationCommandFactory;
        }

        /// <summary>
        /// Both entries only navigate; their analytics carry this screen's component name as
        /// source.
        /// </summary>
        public override Task Initialize()
        {
            var items = new List<AllAppSettingItem>
            {
                new AllAppSettingItem(
                    Text.Get("navigation.general.scheduleexport.settings.message"),                    
                    true,
                    false,
                    _navigationCommandFactory.Create(AppScreen.ExportScheduleSettings, AnalyticsComponentName),
                    null,
                    leftIconName: "ic_schedule_export"
                ),
                new AllAppSettingItem(
                    Text.Get("navigation.general.scheduleweek.settings.message"),
                    true,
                    false,
                    _navigationCommandFactory.Create(AppScreen.ScheduleWeekSettings, AnalyticsComponentName),
                    null,
                    leftIconName: "ic_schedule"
                )
            };
            // Assigned as a new list so the property setter raises a change notice for the view.
            ScheduleItems = items;
            // The base step runs after the items are set, and its task is returned without being
            // awaited here.
            return base.Initialize();
        }
    }
}
