using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.ExtraShiftDetail;
using MeltaVo.Core.Code.Schedule.ScheduleExport;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Tests.Support;
using Plugin.Calendars;
using Xunit;
using static MobileApi.Json;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class ScheduleTests
    {
        // Job: view the schedule; accept, decline, confirm shifts (issue 13). Lists shifts/search; an
        // accepted and a declined call-up (after the dialog) and the confirmed changed shift are kept.
        [Fact]
        public async Task ViewScheduleAcceptDeclineAndConfirm()
        {
            await using var app = await AppHarness.StartAsync();
            var shifts = (JsonArray)app.Store.FindUser("jan.jansen")["shifts"];
            var second = shifts[0].DeepClone().AsObject();
            second["id"] = 1004;
            second["callUpId"] = 9002;
            shifts.Add(second);
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            var overview = await OpenScheduleAsync(app);

            await overview.RefreshAsyncCommand.ExecuteAsync();
            var listed = overview.Items.OfType<Shift>().ToList();
            Assert.Equal(new long[] { 1001, 1002, 1004 }, listed.Select(s => s.Id).Where(id => id > 1000 && id != 1003).OrderBy(id => id));

            await overview.AcceptShiftAsyncCommand.ExecuteAsync(listed.Single(s => s.Id == 1001));
            await app.Dialogs.Last.ButtonPositiveClickedAction(false);
            await overview.AcceptTask.Task;
            await overview.DeclineShiftAsyncCommand.ExecuteAsync(listed.Single(s => s.Id == 1004));
            await app.Dialogs.Last.ButtonPositiveClickedAction(false);
            await overview.DeclineTask.Task;
            Assert.Equal("ACCEPTED", (string)Shift(shifts, 1001)["shiftTitleStatus"]);
            Assert.True((bool)Shift(shifts, 1004)["rejected"]);

            Assert.True(overview.Items.OfType<Shift>().First(s => s.Id == 1002).IsChecked);
            Assert.False(overview.IsBottomSheetDisabled);
            await overview.BottomSheetActionCommand.ExecuteAsync();
            await app.Dialogs.Last.ButtonPositiveClickedAction(false);
            await overview.ConfirmTask.Task;
            Assert.True((bool)Shift(shifts, 1002)["confirmed"]);
            Assert.DoesNotContain(app.Toasts.Shown, t => t.State == ToastState.Error || t.State == ToastState.Warning);
        }

        // Job: extra shifts, list and accept (issue 13). One on a planned day is refused, another
        // accepted becomes a shift.
        [Fact]
        public async Task ExtraShiftsListAndAccept()
        {
            await using var app = await AppHarness.StartAsync();
            var jan = app.Store.FindUser("jan.jansen");
            var extra = (JsonArray)jan["extraShifts"];
            var onPlannedDay = extra[0].DeepClone().AsObject();
            onPlannedDay["id"] = 3002;
            onPlannedDay["startTime"] = Stamp(DateTime.Today.AddDays(1).AddHours(18));
            onPlannedDay["endTime"] = Stamp(DateTime.Today.AddDays(1).AddHours(22));
            extra.Add(onPlannedDay);
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            await OpenScheduleAsync(app);
            var tab = app.Presenter.Open<ScheduleExtraShiftsSubViewModel>();

            await tab.RefreshAsyncCommand.ExecuteAsync();
            Assert.Equal(new[] { 3001, 3002 }, tab.ExtraShiftItems.Select(s => s.ShiftId).OrderBy(id => id));

            var detail = await AcceptAsync(app, tab, 3002);
            Assert.Equal(ToastState.Negative, app.Toasts.Shown.Last().State);
            Assert.Same(detail, app.Presenter.CurrentViewModel);
            Assert.False((bool)onPlannedDay["accepted"]);
            await detail.BackCommand.ExecuteAsync();

            await AcceptAsync(app, tab, 3001);
            Assert.IsNotType<ExtraShiftDetailViewModel>(app.Presenter.CurrentViewModel);
            Assert.True((bool)extra[0]["accepted"]);
            Assert.Contains(((JsonArray)jan["shifts"]).OfType<JsonObject>(), s => (string)s["company"] == "Evenementenhal Utrecht");
        }

        // Job: export to the phone calendar (issue 13). Next needs a period; step two lists the phone's
        // calendars plus "new"; the new one then holds the shifts/export events.
        [Fact]
        public async Task ExportScheduleToNewCalendar()
        {
            await using var app = await AppHarness.StartAsync();
            CrossCalendars.Device.Clear();
            CrossCalendars.Device.AddDeviceCalendar("Privé", "jan@example.nl");
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            await OpenScheduleAsync(app);
            await app.Presenter.Open<ScheduleTabBarViewModel>().ExportToCalendarCommand.ExecuteAsync();
            var modal = Assert.IsType<ScheduleExportModalViewModal>(app.Presenter.Open<ScheduleExportModalViewModal>());
            await modal.LoadTabsCommand.ExecuteAsync();
            var stepOne = app.Presenter.Open<ScheduleExportStepOneModalSubViewModal>();
            var stepTwo = app.Presenter.Open<ScheduleExportStepTwoModalSubViewModal>();

            await stepOne.NextCommand.ExecuteAsync();
            Assert.Equal(0, modal.CurrentIndex);
            stepOne.SelectedExportPeriod = stepOne.ExportPeriods[0];
            stepOne.SelectedNumberOfWeeks = 2;
            await stepOne.NextCommand.ExecuteAsync();
            for (var i = 0; i < 100 && modal.CurrentIndex != 1; i++) await Task.Delay(20);
            Assert.Equal(1, modal.CurrentIndex);

            stepTwo.TabAppeared();
            for (var i = 0; i < 100 && stepTwo.ExportCalendars.Count == 0; i++) await Task.Delay(20);
            Assert.Equal(2, stepTwo.ExportCalendars.Count);
            await stepTwo.ExportCalendarClickCommand.ExecuteAsync(stepTwo.ExportCalendars.Single(c => c.IsNew));
            await stepTwo.ExportCommand.ExecuteAsync();
            await app.Dialogs.Last.ButtonPositiveClickedAction(false);

            var events = await CrossCalendars.Device.GetEventsAsync((await CrossCalendars.Device.GetCalendarsAsync()).Single(c => c.Name != "Privé"),
                DateTime.Today.AddDays(-7), DateTime.Today.AddDays(14));
            Assert.Contains(events, e => e.Name == "Inpakker - Bakkerij Utrecht" && e.Start == DateTime.Today.AddDays(1).AddHours(8));
            Assert.Contains(events, e => e.Name == "Orderpicker - Distributiecentrum Amsterdam");
        }

        private static async Task<ExtraShiftDetailViewModel> AcceptAsync(AppHarness app, ScheduleExtraShiftsSubViewModel tab, int shiftId)
        {
            await tab.ItemClickCommand.ExecuteAsync(tab.ExtraShiftItems.Single(s => s.ShiftId == shiftId));
            var detail = Assert.IsType<ExtraShiftDetailViewModel>(app.Presenter.CurrentViewModel);
            await detail.ButtonClickedAcceptAsyncCommand.ExecuteAsync();
            await app.Dialogs.Last.ButtonPositiveClickedAction(false);
            await detail.AcceptExtraShiftNotifyTask.Task;
            return detail;
        }

        // From the flyout; the view loads the tabs.
        private static async Task<ScheduleOverviewViewModel> OpenScheduleAsync(AppHarness app)
        {
            await app.Resolve<ICustomNavigationService>().Navigate<ScheduleTabBarViewModel>();
            await app.Presenter.Open<ScheduleTabBarViewModel>().LoadTabsCommand.ExecuteAsync();
            return app.Presenter.Open<ScheduleOverviewViewModel>();
        }

        private static JsonObject Shift(JsonArray shifts, long id) => shifts.OfType<JsonObject>().Single(s => Long(s["id"]) == id);
    }
}
