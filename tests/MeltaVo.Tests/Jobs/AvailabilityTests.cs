using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.ViewModels.Availability;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class AvailabilityTests
    {
        // Job: availability per week and a change request (issue 13). The week page (loaded as the view
        // does) shows availability/week; an "unavailable" day without a reason is refused, with one it
        // is sent, confirmed and shown in the refreshed week.
        [Fact]
        public async Task WeekViewAndUnavailabilityRequest()
        {
            await using var app = await AppHarness.StartAsync();
            var availability = (JsonArray)app.Store.FindUser("jan.jansen")["availability"];
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            await app.Resolve<ICustomNavigationService>().Navigate<AvailabilitySubViewModel>();
            var screen = Assert.IsType<AvailabilitySubViewModel>(app.Presenter.CurrentViewModel);

            var day = DateTime.Today.AddDays(4);
            var week = await LoadWeekAsync(day);
            Assert.Equal(7, Days(week).Count);
            var withIntervals = Days(week).Where(d => d.HasAvailabilities).ToDictionary(d => d.DtDate.Date);
            Assert.Equal("NotAvailable", withIntervals[day].Availabilities.Single().Type);

            var requestDay = Days(week).Single(d => d.DtDate.Date == day);
            await screen.RequestAvailabilityForDayCommand.ExecuteAsync(requestDay);
            var request = Assert.IsType<AvailabilityRequestViewModel>(app.Presenter.CurrentViewModel);
            await request.UnavailableClickedCommand.ExecuteAsync();
            request.IsForDays = true;
            request.StartDateTime = day;
            request.EndDateTime = day;
            request.Note = "Tentamen en herkansing";
            await request.SaveCommand.ExecuteAsync();
            Assert.Single(app.Messages.Shown);
            Assert.Same(request, app.Presenter.CurrentViewModel);

            request.SelectedReason = request.AvailabilityReasons.Single(r => r.UnavailabilityReasonIndex == 2);
            await request.SaveCommand.ExecuteAsync();
            await app.Messages.LastAction();
            Assert.IsType<AvailabilitySubViewModel>(app.Presenter.CurrentViewModel);
            var sent = availability.OfType<JsonObject>().Single(a => (string)a["info"]["note"] == "Tentamen en herkansing");
            Assert.Equal("NotAvailableRequested", (string)sent["type"]);
            Assert.Equal("Vakantie", (string)sent["info"]["specialAvailabilityReason"]);

            week = await LoadWeekAsync(day);
            Assert.Equal("NotAvailableRequested", Days(week).Single(d => d.DtDate.Date == day).Availabilities.Single().Type);
        }

        private static async Task<AvailabilityWeek> LoadWeekAsync(DateTime day)
        {
            AvailabilityWeek week = null;
            using var manager = new AvailabilityWeekManager(day);
            await manager.RefreshWeek(() => Task.CompletedTask, error => throw new Exception(error), w => Task.FromResult(week = w), true);
            return week;
        }

        private static List<AvailabilityDay> Days(AvailabilityWeek w) => new List<AvailabilityDay>
        {
            w.AvailabilityMonday, w.AvailabilityTuesday, w.AvailabilityWednesday, w.AvailabilityThursday,
            w.AvailabilityFriday, w.AvailabilitySaturday, w.AvailabilitySunday
        };
    }
}
