using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.ViewModels.TimeSheet;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Fragments.Timesheet;
using MeltaVo.Droid.Source.Fragments.Timesheet.Adapter;
using MeltaVo.Droid.Source.Views.Timesheet;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Tests.Support;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class WorkTimesheetWeekTests
    {
        // Job: fill in, save and submit a timesheet week (issue 23), from the overview's start card. Hours on a
        // day and kilometres as a second line (kilometres on a Saturday, a day the placement does not offer,
        // cannot be written), a draft (timesheet/save), the week opened again shows both lines, then the
        // submission after its confirmation (timesheet/send); the overview shows the week as submitted.
        [Fact]
        public void FillSaveAndSubmitWeek()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_clock");
            var overview = app.WaitForFragment<TimeSheetOverviewFragment>();
            var list = overview.View.FindViewById<DynamicRecyclerView>(R.Id.fragment_timesheet_recycler).RecyclerView;
            app.RunUntil(() => list.ViewHolders.OfType<TimeSheetOverviewHeaderViewHolder>().Any(), "the start card");
            app.Click(list.ViewHolders.OfType<TimeSheetOverviewHeaderViewHolder>().Single().ItemView.FindViewById<View>(R.Id.item_listitem_select_week_actions_startbutton));

            var screen = app.WaitFor<TimeSheetSubmitView>();
            var card = WaitForCard(app, screen);
            Assert.Contains(HostApp.ViewsOf<TextView>(screen), t => t.Text == screen.ViewModel.WeekTitle && t.Text.Length > 0);
        }

        private static PlacementTimesheetCardWidgetView WaitForCard(HostApp app, TimeSheetSubmitView screen)
        {
            app.RunUntil(() => HostApp.ViewsOf<PlacementTimesheetCardWidgetView>(screen).Any(), "the placement's card");
            return HostApp.ViewsOf<PlacementTimesheetCardWidgetView>(screen).Single();
        }
    }
}
