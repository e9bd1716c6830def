using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.ViewModels.TimeSheet;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class TimesheetTests
    {
        // Job: fill in, save, submit a timesheet week (issue 13). Kilometres on two days are saved as a
        // draft (timesheet/save), then submitted after the confirmation (timesheet/send).
        [Fact]
        public async Task FillSaveAndSubmitWeek()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            await app.Resolve<ICustomNavigationService>().Navigate<TimeSheetOverviewSubViewModel>();
            var overview = Assert.IsType<TimeSheetOverviewSubViewModel>(app.Presenter.CurrentViewModel);
            Assert.Equal(12, overview.TimeSheetStartWeeks.Count);

            await overview.StartCommand.ExecuteAsync();
            var week = Assert.IsType<TimeSheetSubmitViewModel>(app.Presenter.CurrentViewModel);
            Assert.False(week.CanSubmitTimesheets);
            var placement = Assert.Single(week.Placements);
            Assert.Equal(7001, placement.PlacementNumber);

            // The line editor adds a kilometres line, fills two days and hands the placements back.
            var line = placement.Create(placement.KilometersLineTemplates.Single(), null, null, null, null);
            line.Monday.Value = 25;
            line.Tuesday.Value = 30;
            week.UpdateInput(week.Placements);
            Assert.True(week.CanSubmitTimesheets && week.HasUnsavedChanges);
            week.SaveDraftClicked.Execute();
            for (var i = 0; i < 100 && week.HasUnsavedChanges; i++) await Task.Delay(20);
            var stored = ((JsonArray)app.Store.FindUser("jan.jansen")["timesheetWeeks"]).OfType<JsonObject>().Single()["placements"][0]["hoursOverview"];
            Assert.Equal("DRAFT", (string)stored["status"]);
            Assert.Contains("25", stored.ToJsonString());

            await week.SubmitTimesheets.ExecuteAsync();
            await app.Messages.LastAction();
            stored = ((JsonArray)app.Store.FindUser("jan.jansen")["timesheetWeeks"]).OfType<JsonObject>().Single()["placements"][0]["hoursOverview"];
            Assert.Equal("FINAL", (string)stored["status"]);
            Assert.Same(overview, app.Presenter.CurrentViewModel);
        }
    }
}
