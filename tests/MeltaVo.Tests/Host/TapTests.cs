using System.Linq;
using System.Text.Json.Nodes;
using Android;
using Android.Views;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Droid.Code.AppUpdateAvailable;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview;
using MeltaVo.Tests.Support;
using MileFen.Droid.Source.Molecules.ImageActionModalContents;
using MileFen.Droid.Source.Molecules.ListViews;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    // What a tap or the back key does where the screens hand it on: list rows' own clicks, the back
    // stack after login, the update modal's button.
    [Collection(AppCollection.Name)]
    public class TapTests
    {
        // The schedule's "load more" row, tapped, lists the weeks after the ones shown.
        [Fact]
        public void ScheduleLoadMoreRowListsLaterWeeks()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_calendar");
            var list = app.WaitForFragment<ScheduleOverviewFragment>().View.FindViewById<ListView>(R.Id.scheduleOverviewListView);
            app.RunUntil(() => WorkFlows.Rows<LoadMore>(list).Any(), "the load more row");
            var weeks = WorkFlows.Rows<Week>(list).Select(r => r.Item.StartDate).ToList();

            app.Click(WorkFlows.Row<LoadMore>(list, _ => true));
            app.RunUntil(() => WorkFlows.Rows<Week>(list).Count() > weeks.Count, "the later weeks");
            Assert.True(WorkFlows.Rows<Week>(list).Max(r => r.Item.StartDate) > weeks.Max());
        }

        // After login and PIN setup only Home is left, so the back key on Home leaves the app.
        [Fact]
        public void BackOnHomeAfterLoginLeavesTheApp()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.WaitForFragment<HomeFragment>();
            Assert.IsType<MainActivity>(Assert.Single(AndroidHost.Activities));
            app.Back();
            Assert.False(app.Resolve<ICustomNavigationService>().IsAppInForeground);
            Assert.IsType<MainActivity>(Assert.Single(AndroidHost.Activities));
        }

        // App update available: "Update" closes the modal and opens the store's address; Home, shown again once the modal
        // closes, asks again while the update is there (only "Not now" postpones it), so the modal shows again.
        [Fact]
        public void AppUpdateOpensTheStoreAndCloses()
        {
            using var app = HostApp.Start();
            ((JsonObject)app.Store.Root["general"])["newVersionAvailable"] = true;
            AccountHomeTests.LogInUpToThePin(app, "jan.jansen", "Welkom123!");
            var modal = app.WaitFor<AppUpdateAvailableModalActivity>();
            app.Click((View)modal.FindViewById<ImageActionModalContent>(R.Id.imageActionModalContent).ButtonPositive);
            Assert.DoesNotContain(modal, AndroidHost.Activities);
            var store = "Browser: open " + MobileApi.MobileApiServer.AddressOf(app.Backend) + "store";
            app.RunUntil(() => Microsoft.Maui.DeviceLog.Entries.Any(e => e.StartsWith(store)), "the store's address");
            Assert.NotSame(modal, app.WaitFor<AppUpdateAvailableModalActivity>());
        }
    }
}
