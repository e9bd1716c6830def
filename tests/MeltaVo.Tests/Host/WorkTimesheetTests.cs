using System.Linq;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Fragments.Timesheet;
using MeltaVo.Droid.Source.Fragments.Timesheet.Adapter;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Tests.Support;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class WorkTimesheetTests
    {
        // Job: timesheet overview (issue 13), from the flyout's timesheet item. The start card shows the week to
        // start (timesheet/metadata), a card per week with the user's placement follows (timesheet/weeks), newest
        // first; a tap on a card's more-info header opens its information.
        [Fact]
        public void TimesheetOverviewListsWeeks()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_clock");
            var screen = app.WaitForFragment<TimeSheetOverviewFragment>();
            var viewModel = (TimeSheetOverviewSubViewModel)screen.ViewModel;
            var list = screen.View.FindViewById<DynamicRecyclerView>(R.Id.fragment_timesheet_recycler).RecyclerView;
            app.RunUntil(() => list.ViewHolders.OfType<TimesheetViewHolder>().Count() == viewModel.TimeSheetWeeks?.Count, "the week cards");

            var header = list.ViewHolders.OfType<TimeSheetOverviewHeaderViewHolder>().Single();
            Assert.Contains(HostApp.ViewsOf<Android.Widget.TextView>(app.Current), t => t.Text == viewModel.SelectedStartWeekTitle && WorkFlows.IsWithin(t, header.ItemView));
            var cards = list.ViewHolders.OfType<TimesheetViewHolder>().ToList();
            Assert.True(cards.Count >= 2);
            Assert.Equal(viewModel.TimeSheetWeeks.Select(w => w.ToString()), cards.Select(c => c.WeekTextView.Text));
            Assert.True(viewModel.TimeSheetWeeks.Zip(viewModel.TimeSheetWeeks.Skip(1)).All(p => p.First.StartDate > p.Second.StartDate));

            app.Click(cards[0].InformationHeader);
            Assert.Equal(LinearDropdownState.Expanded, cards[0].InformationDropdown.State);
        }
    }
}
