using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class GoTests
    {
        // Jobs: browse Go jobs, job detail and apply (issue 15). The overview tab lists the open jobs
        // the student has not applied to, My jobs the one applied to; a job opens in the detail, and
        // Subscribe, confirmed in the dialog, applies in the backend, closes the detail, and My jobs then
        // holds the job too.
        [Fact]
        public async Task BrowseJobsThenApplyFromDetail()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("sanne.student", "Student123!");
            await app.Resolve<ICustomNavigationService>().Navigate<GoTabBarSubViewModel>();
            await ((GoTabBarSubViewModel)app.Presenter.CurrentViewModel).LoadTabsCommand.ExecuteAsync();
            var overview = app.Presenter.Open<GoJobOverviewSubViewModel>();
            var myJobs = app.Presenter.Open<GoMyJobsSubViewModel>();
            overview.TabAppeared();
            await overview.LoadingTask.Task;
            myJobs.TabAppeared();
            await myJobs.LoadingTask.Task;
            Assert.Equal(new[] { "GO-501", "GO-600" }, overview.GoJobs.Select(j => j.RequestNumber));
            Assert.Equal("GO-502", Assert.Single(myJobs.GoJobs).RequestNumber);

            await overview.ItemClickCommand.ExecuteAsync(overview.GoJobs[0]);
            var detail = Assert.IsType<GoDetailViewModel>(app.Presenter.CurrentViewModel);
            await detail.LoaderTaskGoJob.Task;
            Assert.Equal("Garderobemedewerker", detail.GoJob.Function);
            await detail.SubscribeCommand.ExecuteAsync();
            await detail.LoaderTaskGoJob.Task;
            await app.Dialogs.Last.ButtonPositiveClickedAction(false);
            await detail.LoaderTaskGoJob.Task;
            for (var i = 0; i < 150 && !app.Presenter.Closed.Contains(typeof(GoDetailViewModel)); i++) await Task.Delay(20);
            Assert.Contains(typeof(GoDetailViewModel), app.Presenter.Closed);
            myJobs.TabAppeared();
            await myJobs.LoadingTask.Task;
            Assert.Equal(new[] { "GO-501", "GO-502" }, myJobs.GoJobs.Select(j => j.RequestNumber).OrderBy(n => n));
            var requests = app.Store.FindUser("sanne.student")["go"]["jobRequests"].AsArray().Cast<JsonObject>();
            Assert.Contains(requests, r => (string)r["requestNumber"] == "GO-501");
        }
    }
}
