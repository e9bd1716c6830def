using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.ExtraShiftDetail;
using MeltaVo.Core.Code.Schedule.ScheduleDetail;
using MeltaVo.Core.Code.Schedule.ScheduleExport;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Droid.Code.Schedule.ExtraShiftDetail;
using MeltaVo.Droid.Code.Schedule.ScheduleDetail;
using MeltaVo.Droid.Code.Schedule.ScheduleExport;
using MeltaVo.Droid.Code.Schedule.ScheduleTabBar;
using MeltaVo.Droid.Code.Schedule.ScheduleTabs.ExtraShifts;
using MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview;
using MeltaVo.Tests.Support;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.DropDowns;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using Plugin.Calendars;
using Xunit;
using static MobileApi.Json;
using ListView = MileFen.Droid.Source.Molecules.ListViews.ListView;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class WorkScheduleTests
    {
        // Job: view the schedule; accept, decline and confirm shifts, from the flyout's schedule item.
        // The list shows the shifts/search weeks; a call-up is accepted and another declined with their row
        // buttons and the dialogs; the changed shift, checked, is confirmed with the bottom sheet (which is
        // disabled while nothing is checked); the declined call-up leaves the list and, pulled to refresh, stays gone;
        // a declined change goes back to its original times, on screen and in the backend, its history keeping the decline.
        [Fact]
        public void ViewScheduleAcceptDeclineAndConfirm()
        {
            using var app = HostApp.Start();
            var shifts = (JsonArray)app.Store.FindUser("jan.jansen")["shifts"];
            var second = shifts[0].DeepClone().AsObject();
            second["id"] = 1004;
            second["callUpId"] = 9002;
            shifts.Add(second);
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_calendar");
            var fragment = app.WaitForFragment<ScheduleOverviewFragment>();
            var list = fragment.View.FindViewById<ListView>(R.Id.scheduleOverviewListView);
            app.RunUntil(() => WorkFlows.Rows<Shift>(list).Count() >= 3, "the shifts");
            Assert.Subset(WorkFlows.Rows<Shift>(list).Select(r => r.Item.Id).ToHashSet(), new HashSet<long> { 1001, 1002, 1004 });
            var first = WorkFlows.Rows<Shift>(list).First(r => r.Item.Id == 1001);
            Assert.Subset(WorkFlows.Texts(first.View).ToHashSet(), new HashSet<string> { first.Item.FormattedDate, "Bakkerij Utrecht", "Inpakker" });
            var week = WorkFlows.Rows<Week>(list).First();
            Assert.Single(WorkFlows.Texts(week.View), t => t == week.Item.FormattedTitle);
            // an accepted shift offers no accept or decline
            Assert.True(first.View.FindViewById<View>(R.Id.itemShiftViewPrimaryDefaultButton).IsShown);
            Assert.False(WorkFlows.Row<Shift>(list, s => s.Id == 1002).FindViewById<View>(R.Id.itemShiftViewPrimaryDefaultButton).IsShown);

            app.Click(WorkFlows.Row<Shift>(list, s => s.Id == 1001).FindViewById<View>(R.Id.itemShiftViewPrimaryDefaultButton));
            WorkFlows.ConfirmDialog(app);
            app.Click(WorkFlows.Row<Shift>(list, s => s.Id == 1004).FindViewById<View>(R.Id.itemShiftViewSecondaryDefaultButton));
            WorkFlows.ConfirmDialog(app);
            app.RunUntil(() => (string)Shift(shifts, 1001)["shiftTitleStatus"] == "ACCEPTED" && Bool(Shift(shifts, 1004)["rejected"])
                && WorkFlows.Rows<Shift>(list).All(r => r.Item.Id != 1004), "accept and decline");
            app.Click(WorkFlows.Row<Shift>(list, s => s.Id == 1005).FindViewById<View>(R.Id.itemShiftViewSecondaryDefaultButton));
            WorkFlows.ConfirmDialog(app);
            app.RunUntil(() => WorkFlows.Texts(WorkFlows.Row<Shift>(list, s => s.Id == 1005)).Contains("17:00 - 21:00"), "the declined change's original times");
            var reverted = Shift(shifts, 1005);
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(17), Date(reverted["startDate"]));
            Assert.Equal("CONFIRMED", (string)reverted["shiftTitleStatus"]);
            Assert.Null(reverted["original"]);
            Assert.Equal("REJECTED", (string)reverted["history"].AsArray().Last()["historyType"]);

            var confirm = fragment.View.FindViewById<SingleTextButtonBottomSheet>(R.Id.scheduleOverviewBottomSheet).FirstTextButton;
            var toggle = WorkFlows.Row<Shift>(list, s => s.Id == 1002).FindViewById<View>(R.Id.itemShiftViewSelectedToggleButton);
            app.RunUntil(() => !confirm.IsDisabled, "the confirm button");
            app.Click(toggle);
            Assert.True(confirm.IsDisabled);
            app.Click(toggle);
            Assert.False(confirm.IsDisabled);
            app.Click((View)confirm);
            WorkFlows.ConfirmDialog(app);
            app.RunUntil(() => Bool(Shift(shifts, 1002)["confirmed"]), "the confirmation");
            fragment.View.FindViewById<ListViewRefreshLayout>(R.Id.scheduleOverviewRefreshLayout).PerformRefresh();
            app.Settle();
            app.RunUntil(() => WorkFlows.Rows<Shift>(list).Any(r => r.Item.Id == 1002), "the refreshed shifts");
            Assert.DoesNotContain(WorkFlows.Rows<Shift>(list), r => r.Item.Id == 1004);
        }

        // Job: extra shifts, list, detail and accept, from the flyout's extra-shifts item. Both offered
        // shifts are listed with their customer, shown in the detail with task, location and the ways to reach them;
        // one on a day already planned is refused (the detail stays open, nothing changes), the other accepted after
        // the dialog becomes a planned shift and is no longer offered.
        [Fact]
        public void ExtraShiftsListDetailAndAccept()
        {
            using var app = HostApp.Start();
            var jan = app.Store.FindUser("jan.jansen");
            var extra = (JsonArray)jan["extraShifts"];
            var onPlannedDay = extra[0].DeepClone().AsObject();
            onPlannedDay["id"] = 3002;
            onPlannedDay["startTime"] = Stamp(DateTime.Today.AddDays(1).AddHours(18));
            onPlannedDay["endTime"] = Stamp(DateTime.Today.AddDays(1).AddHours(22));
            extra.Add(onPlannedDay);
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_megaphone");
            var fragment = app.WaitForFragment<ScheduleExtraShiftsFragment>();
            var list = fragment.View.FindViewById<ListView>(R.Id.scheduleExtraShiftsListView);
            app.RunUntil(() => WorkFlows.Rows<ExtraShift>(list).Count() == 2, "the extra shifts");
            Assert.Contains("Evenementenhal Utrecht", WorkFlows.Texts(WorkFlows.Row<ExtraShift>(list, s => s.ShiftId == 3001)));

            var detail = Accept(app, list, 3002);
            Assert.Same(detail, app.Current);
            Assert.False((bool)onPlannedDay["accepted"]);
            app.Back();

            Accept(app, list, 3001);
            app.RunUntil(() => (bool)extra[0]["accepted"], "the accepted extra shift");
            Assert.Contains(((JsonArray)jan["shifts"]).OfType<JsonObject>(), s => (string)s["company"] == "Evenementenhal Utrecht");
            app.WaitForFragment<ScheduleExtraShiftsFragment>().View.FindViewById<ListViewRefreshLayout>(R.Id.scheduleExtraShiftsRefreshLayout).PerformRefresh();
            app.RunUntil(() => WorkFlows.Rows<ExtraShift>(list).Select(r => r.Item.ShiftId).SequenceEqual(new[] { 3002 }), "the offers left");
        }

        // Job: shift detail and history. A tap on a shift in the schedule opens its detail
        // (shifts/detail) with its date and changed time, company, task and location; the history panel, opened, lists the shift's history entries.
        [Fact]
        public void ShiftDetailWithHistory()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_calendar");
            var list = app.WaitForFragment<ScheduleOverviewFragment>().View.FindViewById<ListView>(R.Id.scheduleOverviewListView);
            app.RunUntil(() => WorkFlows.Rows<Shift>(list).Any(r => r.Item.Id == 1002), "the shifts");

            app.Click(WorkFlows.Row<Shift>(list, s => s.Id == 1002));
            var detail = app.WaitFor<ScheduleDetailActivity>();
            var viewModel = (ScheduleDetailViewModel)detail.ViewModel;
            app.RunUntil(() => viewModel.ShiftDetail != null, "the shift detail");
            var shift = viewModel.ShiftDetail;
            Assert.Equal(new[] { shift.FormattedDate, shift.FormattedTime, shift.FormattedOldTime }, WorkFlows.Texts(detail.FindViewById<View>(R.Id.containerDate)));
            Assert.Equal(new[] { "Distributiecentrum Amsterdam" }, WorkFlows.Texts(detail.FindViewById<View>(R.Id.containerCompany)));
            Assert.Equal(new[] { "Orderpicker" }, WorkFlows.Texts(detail.FindViewById<View>(R.Id.containerTask)));
            Assert.Equal(new[] { "Amsterdam", "DC Amsterdam\nDamrak 10\n1012 LG Amsterdam" }, WorkFlows.Texts(detail.FindViewById<View>(R.Id.containerLocation)));
            var history = detail.FindViewById<ExpansionPanel>(R.Id.expansionPanelShiftHistory);
            app.Click(Enumerable.Range(0, history.ChildCount).Select(history.GetChildAt).First(v => v.Clickable));
            Assert.True(history.IsExpanded);
            var entries = HostApp.ViewsOf<BodySTextField>(detail).Where(t => WorkFlows.IsWithin(t, history)).ToList();
            Assert.Equal(2, entries.Count);
            Assert.Equal(viewModel.ShiftDetail.History.Select(h => h.ToString()), entries.Select(t => t.Text));
        }

        // Job: export the schedule to the phone's calendar, from the schedule's export button. Next stays
        // disabled until a start week and a number of weeks (each drop-down shows its hint) are picked; step two
        // lists the phone's calendar and "new"; exporting into the new one writes the shifts/export events there, and
        // exporting the following weeks, then the same weeks again, into it leaves each shift standing once, the night
        // shift from the span's last day into the following weeks' Monday too.
        [Fact]
        public void ExportScheduleToNewCalendar()
        {
            using var app = HostApp.Start();
            var shifts = (JsonArray)app.Store.FindUser("jan.jansen")["shifts"];
            // a night shift from the last day of the two weeks exported below (Sunday of next week) into the Monday after
            var lastDay = DateTime.Today.AddDays(13 - (((int)DateTime.Today.DayOfWeek + 6) % 7));
            var onLastDay = shifts[0].DeepClone().AsObject();
            onLastDay["id"] = 1006;
            onLastDay["startDate"] = Stamp(lastDay.AddHours(22));
            onLastDay["endDate"] = Stamp(lastDay.AddHours(30));
            shifts.Add(onLastDay);
            CrossCalendars.Device.Clear();
            CrossCalendars.Device.AddDeviceCalendar("Privé", "jan@example.nl");
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_calendar");
            var tabs = app.WaitFor<ScheduleTabBarActivity>();
            Assert.Equal(((ScheduleTabBarViewModel)tabs.ViewModel).ScreenTitle, tabs.FindViewById<Header>(R.Id.scheduleHeader).NavigationBarTitle);
            app.WaitForFragment<ScheduleOverviewFragment>();
            app.Click((View)tabs.FindViewById<Header>(R.Id.scheduleHeader).NavigationFirstRightImageButton);

            app.WaitFor<ScheduleExportModalActivity>();
            var stepOne = app.WaitForFragment<ScheduleExportStepOneModalFragment>().View;
            var next = stepOne.FindViewById<BaseDefaultButton>(R.Id.buttonNext);
            var stepOneModel = (ScheduleExportStepOneModalSubViewModal)app.WaitForFragment<ScheduleExportStepOneModalFragment>().ViewModel;
            Assert.Contains(stepOneModel.StartWeekTitleText, WorkFlows.Texts(stepOne));
            Assert.Equal(new[] { stepOneModel.StartWeekHintText, stepOneModel.AmountOfWeeksHintText },
                new[] { R.Id.dropDownStartWeek, R.Id.dropDownNumberOfWeeks }.Select(id => stepOne.FindViewById<DropDown>(id).HintText));
            Assert.True(next.IsDisabled);
            Pick(app, stepOne.FindViewById<DropDown>(R.Id.dropDownStartWeek), 0);
            Assert.True(next.IsDisabled);
            Pick(app, stepOne.FindViewById<DropDown>(R.Id.dropDownNumberOfWeeks), 1);
            Assert.False(next.IsDisabled);
            app.Click(next);
            ExportTo(app, c => c.IsNew);

            var created = app.Await(CrossCalendars.Device.GetCalendarsAsync()).Single(c => c.Name != "Privé");
            IEnumerable<(string Name, DateTime Start)> Events() => app.Await(CrossCalendars.Device.GetEventsAsync(created, DateTime.Today.AddDays(-7), lastDay.AddDays(1))).Select(e => (e.Name, e.Start)).Order();
            var events = Events().ToList();
            Assert.Contains(events, e => e.Name == "Inpakker - Bakkerij Utrecht" && e.Start == DateTime.Today.AddDays(1).AddHours(8));
            Assert.Contains(events, e => e.Name == "Orderpicker - Distributiecentrum Amsterdam");
            Assert.Single(events, e => e.Start == lastDay.AddHours(22));

            // the following week (from the Monday after the last day), then the same two weeks again (drop-down items)
            foreach (var (startWeek, weeks) in new[] { (2, 0), (0, 1) })
            {
                app.Click((View)tabs.FindViewById<Header>(R.Id.scheduleHeader).NavigationFirstRightImageButton);
                app.WaitFor<ScheduleExportModalActivity>();
                stepOne = app.WaitForFragment<ScheduleExportStepOneModalFragment>().View;
                Pick(app, stepOne.FindViewById<DropDown>(R.Id.dropDownStartWeek), startWeek);
                Pick(app, stepOne.FindViewById<DropDown>(R.Id.dropDownNumberOfWeeks), weeks);
                app.Click(stepOne.FindViewById<View>(R.Id.buttonNext));
                ExportTo(app, c => c.ExternalID == created.ExternalID);
                Assert.Equal(events, Events());
            }
        }

        /// <summary>Step two of the export: picks the calendar and exports, which closes the export.</summary>
        private static void ExportTo(HostApp app, Func<ExportCalendar, bool> calendar)
        {
            var stepTwo = app.WaitForFragment<ScheduleExportStepTwoModalFragment>().View;
            var calendars = stepTwo.FindViewById<ListView>(R.Id.listViewExportCalendars);
            app.RunUntil(() => WorkFlows.Rows<ExportCalendar>(calendars).Count() == 2, "the phone's calendars");
            app.Click(WorkFlows.Row<ExportCalendar>(calendars, calendar));
            app.Click(stepTwo.FindViewById<View>(R.Id.buttonExport));
            WorkFlows.ConfirmDialog(app);
            app.WaitFor<ScheduleTabBarActivity>();
        }

        /// <summary>Opens the drop-down and taps its item at the index.</summary>
        private static void Pick(HostApp app, DropDown dropDown, int index)
        {
            app.Click(dropDown.GetChildAt(0));
            app.Click(((ViewGroup)dropDown.GetChildAt(1)).GetChildAt(index));
        }

        private static ExtraShiftDetailActivity Accept(HostApp app, ListView list, int shiftId)
        {
            app.Click(WorkFlows.Row<ExtraShift>(list, s => s.ShiftId == shiftId));
            var detail = app.WaitFor<ExtraShiftDetailActivity>();
            var texts = WorkFlows.Texts(detail.Window.DecorView);
            Assert.Subset(texts.ToHashSet(), new HashSet<string> { "Evenementenhal Utrecht", "Garderobe", "Utrecht" });
            var buttons = HostApp.ViewsOf<SecondarySmallDefaultButton>(detail).Where(b => b.IsShown).Select(b => b.Text);
            Assert.Equal(new[] { "shift_extrashift_detail_button_location_action", "shift_extrashift_detail_button_website_action", "shift_extrashift_detail_button_scheduler_action" }, buttons);
            app.Click(detail.FindViewById<View>(R.Id.buttonAccept));
            WorkFlows.ConfirmDialog(app);
            app.Await(((ExtraShiftDetailViewModel)detail.ViewModel).AcceptExtraShiftNotifyTask.Task);
            return detail;
        }

        private static JsonObject Shift(JsonArray shifts, long id) => shifts.OfType<JsonObject>().Single(s => Long(s["id"]) == id);
    }
}
