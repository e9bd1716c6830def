using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Health.HealthOverview;
using MeltaVo.Core.Code.Health.HealthReportRecovery;
using MeltaVo.Core.Code.Health.HealthReportSick;
using MeltaVo.Core.Code.Home;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class HealthTests
    {
        // Jobs: health overview and report sick, both steps (issue 14). With only closed reports the
        // overview offers a sickness report; step one refuses an expected recovery before the first
        // day, posts health/report/sick and moves to step two, whose Continue closes the flow; back
        // on the overview the open report offers the recovery.
        [Fact]
        public async Task OverviewThenReportSickInTwoSteps()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            var health = app.Store.FindUser("jan.jansen")["health"].AsArray();
            lock (app.Store.Lock) health.Add(JsonNode.Parse("""{ "firstSicknessDate": "2026-01-05 08:00", "creationDate": "2026-01-05 07:30", "recoveryDate": "2026-01-07 08:00", "sicknessType": "SICKNESS" }"""));
            await app.Resolve<ICustomNavigationService>().Navigate<HealthOverviewSubViewModel>();
            var overview = Assert.IsType<HealthOverviewSubViewModel>(app.Presenter.CurrentViewModel);
            await overview.GetHealthReportsTaskNotCompleted.Task;
            Assert.Equal(2, overview.HealthReports.Count);
            Assert.True(overview.IsReportSickVisible && !overview.IsReportRecoveryVisible);

            await overview.MakeASicknessReportCommand.ExecuteAsync();
            var tabBar = Assert.IsType<HealthReportSickTabBarViewModel>(app.Presenter.CurrentViewModel);
            await tabBar.LoadTabsCommand.ExecuteAsync();
            var stepOne = app.Presenter.Open<HealthReportSickStepOneViewModel>();
            stepOne.SelectedType = stepOne.Types[0];
            stepOne.DatePickerSelectedStartDate = DateTime.Today;
            stepOne.DatePickerSelectedExpectedDate = DateTime.Today.AddDays(-1);
            stepOne.TimePickerSelectedTime = DateTime.Today.AddHours(9);
            stepOne.PhoneNumber = "0612345678";
            stepOne.AllFieldsAreCorrect = true;
            Assert.True(stepOne.IsButtonDisabled);
            Assert.Equal(DatePickerContentState.ContentError, stepOne.DatePickerContentStateExpectedEndDate);

            stepOne.DatePickerSelectedExpectedDate = DateTime.Today.AddDays(3);
            Assert.False(stepOne.IsButtonDisabled);
            await stepOne.ContinueCommand.ExecuteAsync();
            await stepOne.ContinueTaskNotCompleted.Task;
            var report = (JsonObject)health.Last();
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + " 09:00", (string)report["firstSicknessDate"]);
            Assert.Equal("0612345678", (string)report["phoneNumber"]);
            Assert.Null(report["recoveryDate"]);
            Assert.Equal(1, tabBar.CurrentIndex);

            var stepTwo = app.Presenter.Open<HealthReportSickStepTwoViewModel>();
            stepTwo.TabAppeared();
            await stepTwo.ContinueCommand.ExecuteAsync();
            Assert.Contains(typeof(HealthReportSickTabBarViewModel), app.Presenter.Closed);
            Reappear(overview);
            await overview.GetHealthReportsTaskNotCompleted.Task;
            Assert.Equal(3, overview.HealthReports.Count);
            Assert.True(overview.IsReportRecoveryVisible && !overview.IsReportSickVisible);
        }

        // Job: report recovery (issue 14), from the overview's open report. A recovery day before the
        // first sick day is refused by the backend and marked on the date; a right day closes the
        // report in the backend and closes the screen.
        [Fact]
        public async Task ReportRecoveryClosesTheOpenReport()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            var open = JsonNode.Parse($$"""{ "firstSicknessDate": "{{DateTime.Today.AddDays(-2):yyyy-MM-dd}} 08:00", "creationDate": "{{DateTime.Today.AddDays(-2):yyyy-MM-dd}} 07:30", "recoveryDate": null, "sicknessType": "SICKNESS" }""");
            lock (app.Store.Lock) app.Store.FindUser("jan.jansen")["health"].AsArray().Add(open);
            await app.Resolve<ICustomNavigationService>().Navigate<HealthOverviewSubViewModel>();
            var overview = (HealthOverviewSubViewModel)app.Presenter.CurrentViewModel;
            await overview.GetHealthReportsTaskNotCompleted.Task;
            Assert.True(overview.IsReportRecoveryVisible);

            await overview.MakeARecoveryReportCommand.ExecuteAsync();
            var recovery = Assert.IsType<HealthReportRecoveryViewModel>(app.Presenter.CurrentViewModel);
            recovery.DatePickerSelectedDate = DateTime.Today.AddDays(-5);
            recovery.TimePickerSelectedTime = DateTime.Today.AddHours(10);
            await recovery.SendCommand.ExecuteAsync();
            await recovery.SendRecoveryTaskNotCompleted.Task;
            Assert.Equal(DatePickerContentState.Error, recovery.DatePickerContentState);
            Assert.Null(open["recoveryDate"]);

            recovery.DatePickerSelectedDate = DateTime.Today;
            // The recovery also reloads the home cards (HealthCallingSickStatusUpdateMessage): wait for it.
            var home = app.Presenter.Open<HomeSubViewModel>();
            var refreshed = new TaskCompletionSource();
            home.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(home.IsRefreshing) && !home.IsRefreshing) refreshed.TrySetResult(); };
            await recovery.SendCommand.ExecuteAsync();
            await recovery.SendRecoveryTaskNotCompleted.Task;
            await refreshed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + " 10:00", (string)open["recoveryDate"]);
            Assert.Contains(typeof(HealthReportRecoveryViewModel), app.Presenter.Closed);
            Reappear(overview);
            Assert.Equal(ToastState.Success, app.Toasts.Shown.Last().State);
        }

        /// <summary>What the overview's view does when the screen on top of it closes.</summary>
        private static void Reappear(HealthOverviewSubViewModel overview)
        {
            overview.ViewAppearing();
            overview.ViewAppeared();
        }
    }
}
