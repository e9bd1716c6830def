using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Settings.SettingsAccount;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Core.Code.Settings.SettingsNotifications;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class SettingsTests
    {
        // Job: notification preferences (issue 12), from the settings overview. Switching finance
        // off and "all" off is kept: the screen opened again shows both off and the other rows disabled.
        [Fact]
        public async Task NotificationPreferencesAreKept()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            var overview = await OpenSettingsAsync(app);
            var notificationsItem = overview.MenuItems.Single(i => i.MenuItemType == SettingsOverViewMenuItemType.Notifications);

            await overview.ItemClickCommand.ExecuteAsync(notificationsItem);
            var notifications = Assert.IsType<SettingsNotificationsViewModel>(app.Presenter.CurrentViewModel);
            Assert.True(notifications.NotificationItems.OfType<AppSettingCategory>().Count() > 1);
            await Toggle(notifications, AppSettingCategoryType.FinanceNotifications, 0);
            await Toggle(notifications, AppSettingCategoryType.AllNotifications, 0);

            await overview.ItemClickCommand.ExecuteAsync(notificationsItem);
            var reopened = Assert.IsType<SettingsNotificationsViewModel>(app.Presenter.CurrentViewModel);
            Assert.False(Row(reopened, AppSettingCategoryType.FinanceNotifications, 0).ItemOn);
            Assert.False(Row(reopened, AppSettingCategoryType.AllNotifications, 0).ItemOn);
            Assert.False(Row(reopened, AppSettingCategoryType.AllNotifications, 1).ItemEnabled);
        }

        // Job: schedule settings, weeks shown (issue 12). The week screen offers 1, 2, 4 and 6 weeks
        // with the default 2 selected; choosing 4 is what the screen shows when opened again.
        [Fact]
        public async Task ScheduleWeeksChoiceIsShownAgain()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            var overview = await OpenSettingsAsync(app);
            await overview.ItemClickCommand.ExecuteAsync(overview.MenuItems.Single(i => i.MenuItemType == SettingsOverViewMenuItemType.ScheduleSettings));
            var schedule = Assert.IsType<SettingsScheduleViewModel>(app.Presenter.CurrentViewModel);

            await schedule.ScheduleWeekSettingsCommand.ExecuteAsync();
            var weeks = Assert.IsType<SettingsScheduleWeekViewModel>(app.Presenter.CurrentViewModel);
            Assert.Equal(new[] { 1, 2, 4, 6 }, weeks.NumberOfWeekItems.Select(i => i.ScheduleNumberOfWeeks));
            Assert.Equal(2, weeks.SelectedItem.ScheduleNumberOfWeeks);
            await weeks.ItemClickCommand.ExecuteAsync("4");
            await weeks.ItemClickCommand.ExecuteAsync(weeks.NumberOfWeekItems[2]);

            await schedule.ScheduleWeekSettingsCommand.ExecuteAsync();
            Assert.Equal(4, Assert.IsType<SettingsScheduleWeekViewModel>(app.Presenter.CurrentViewModel).SelectedItem.ScheduleNumberOfWeeks);
        }

        // Job: language in settings (issue 12). Picking the language in use asks nothing; picking
        // English asks for confirmation, then sends the preference and starts again on home.
        [Fact]
        public async Task LanguageChangeFromSettings()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            var overview = await OpenSettingsAsync(app);
            await overview.ItemClickCommand.ExecuteAsync(overview.MenuItems.Single(i => i.MenuItemType == SettingsOverViewMenuItemType.Language));
            var language = Assert.IsType<SettingsLanguageViewModel>(app.Presenter.CurrentViewModel);
            Assert.Equal(new[] { language.DutchTitle, language.EnglishTitle, language.PolishTitle }, language.Items);
            Assert.Equal(language.DutchTitle, language.SelectedItem);

            await language.ItemClickCommand.ExecuteAsync(language.DutchTitle);
            Assert.Empty(app.Dialogs.Shown);
            await language.ItemClickCommand.ExecuteAsync(language.EnglishTitle);
            await Assert.Single(app.Dialogs.Shown).ButtonPositiveClickedAction(false);

            Assert.Equal("en-US", (string)app.Store.FindUser("jan.jansen")["language"]);
            Assert.IsType<HomeSubViewModel>(app.Presenter.CurrentViewModel);
        }

        private static async Task<SettingsOverviewSubViewModel> OpenSettingsAsync(AppHarness app)
        {
            await app.Resolve<ICustomNavigationService>().Navigate<SettingsOverviewSubViewModel>();
            return Assert.IsType<SettingsOverviewSubViewModel>(app.Presenter.CurrentViewModel);
        }

        private static AppSettingItem Row(SettingsNotificationsViewModel screen, AppSettingCategoryType category, int index) =>
            screen.NotificationItems.OfType<AppSettingCategory>().Single(c => c.Category == category).Items[index];

        // The switch in the view flips ItemOn and runs the row's command with the row.
        private static Task Toggle(SettingsNotificationsViewModel screen, AppSettingCategoryType category, int index)
        {
            var row = Row(screen, category, index);
            row.ItemOn = !row.ItemOn;
            return row.ClickCommand.ExecuteAsync(row);
        }
    }
}
