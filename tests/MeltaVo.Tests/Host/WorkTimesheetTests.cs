using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Droid.Code.Home;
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
        // Job: timesheet overview, from the flyout's timesheet item. The start card shows the week to
        // start (timesheet/metadata) and, tapped, why weeks may be missing; a card per week with the user's
        // placement follows (timesheet/weeks), newest first; the placement's hours are a draft, so a tap on a
        // card's more-info header opens the draft's description.
        [Fact]
        public void TimesheetOverviewListsWeeks()
        {
            using var app = HostApp.Start();
            app.Store.FindUser("jan.jansen")["placements"][0]["hoursOverview"] = new JsonObject { ["status"] = "DRAFT", ["processStatusCode"] = "D", ["declarationNumber"] = 1 };
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_clock");
            var screen = app.WaitForFragment<TimeSheetOverviewFragment>();
            var viewModel = (TimeSheetOverviewSubViewModel)screen.ViewModel;
            var list = screen.View.FindViewById<DynamicRecyclerView>(R.Id.fragment_timesheet_recycler).RecyclerView;
            app.RunUntil(() => list.ViewHolders.OfType<TimesheetViewHolder>().Count() == viewModel.TimeSheetWeeks?.Count, "the week cards");

            var header = list.ViewHolders.OfType<TimeSheetOverviewHeaderViewHolder>().Single();
            Assert.Contains(HostApp.ViewsOf<Android.Widget.TextView>(app.Current), t => t.Text == viewModel.SelectedStartWeekTitle && WorkFlows.IsWithin(t, header.ItemView));
            app.Click(header.WeekSelectionMoreInfoQuestionTextView);
            Assert.Equal(LinearDropdownState.Expanded, header.InformationDropdownLayout.State);
            Assert.True(WorkFlows.IsWithin(header.WeekSelectionMoreInfoAnswerTextView, header.InformationDropdownLayout));
            Assert.False(string.IsNullOrEmpty(header.WeekSelectionMoreInfoAnswerTextView.Text));
            var cards = list.ViewHolders.OfType<TimesheetViewHolder>().ToList();
            Assert.True(cards.Count >= 2);
            Assert.Equal(viewModel.TimeSheetWeeks.Select(w => w.ToString()), cards.Select(c => c.WeekTextView.Text));
            Assert.True(viewModel.TimeSheetWeeks.Zip(viewModel.TimeSheetWeeks.Skip(1)).All(p => p.First.StartDate > p.Second.StartDate));

            var open = cards[0];
            var week = viewModel.TimeSheetWeeks[0];
            Assert.Equal(ViewStates.Visible, open.BottomSection.Visibility);
            Assert.Equal(week.MoreInfoText, open.InformationHeaderTextView.Text);
            app.Click(open.InformationHeader);
            Assert.Equal(LinearDropdownState.Expanded, open.InformationDropdown.State);
            Assert.True(WorkFlows.IsWithin(open.InformationContentTextView, open.InformationDropdown));
            Assert.Equal("timesheet_status_draft_description_message", open.InformationContentTextView.Text);

            // The week picker: back closes it and its dark backdrop, the overview staying; back again
            // shows Home with nothing of the picker over it.
            var decor = (ViewGroup)app.Current.Window.DecorView;
            app.Click(header.ItemView.FindViewById<View>(R.Id.item_listitem_select_week));
            var popup = (View)HostApp.ViewsOf<WheelVerticalPickerView>(app.Current).Single(p => p.Id == R.Id.vertical_single_selection_picker_picker);
            while (popup.Parent != decor) popup = (View)popup.Parent;
            var backdrop = decor.GetChildAt(Enumerable.Range(0, decor.ChildCount).Single(i => decor.GetChildAt(i) == popup) - 1);
            bool PickerShown() => backdrop.Visibility == ViewStates.Visible && backdrop.Alpha > 0 || popup.TranslationY < decor.Height;
            app.RunUntil(() => backdrop.Alpha == 0.5f && popup.TranslationY < decor.Height, "the week picker");
            app.Back();
            app.RunUntil(() => !PickerShown(), "the week picker closed");
            Assert.Same(screen, app.WaitForFragment<TimeSheetOverviewFragment>());
            app.Back();
            app.WaitForFragment<HomeFragment>();
            app.Settle();
            Assert.False(PickerShown());
            Assert.DoesNotContain(HostApp.ViewsOf<WheelVerticalPickerView>(app.Current), p => p.Id == R.Id.vertical_single_selection_picker_picker);
        }

        // The days a line may be filled in: a department that a kilometres template does not offer has no day there,
        // and keeps its own days on the working-hours template that offers it.
        [Fact]
        public void DepartmentMissingFromOneTemplateKeepsItsDaysOnAnother()
        {
            var department = new InvoiceDepartment { Id = 1, ValidDays = new List<ValidDay> { ValidDay.Monday, ValidDay.Tuesday } };
            var hours = new WorkingHoursLineTemplate { Monday = new HoursDayEntry(), Tuesday = new HoursDayEntry(), Departments = new List<InvoiceDepartment> { department }, Projects = new List<InvoiceProject>() };
            var kilometers = new KilometersLineTemplate { Monday = new KilometersDayEntry(), Departments = new List<InvoiceDepartment>(), Projects = new List<InvoiceProject>() };
            var placement = new Placement();
            Assert.Empty(placement.GetValidDays(kilometers, department, null));
            Assert.Equal(new[] { ValidDay.Monday, ValidDay.Tuesday }, placement.GetValidDays(hours, department, null));
        }
    }
}
