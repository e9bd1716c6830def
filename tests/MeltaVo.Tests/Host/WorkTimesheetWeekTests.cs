using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Fragments.Timesheet;
using MeltaVo.Droid.Source.Fragments.Timesheet.Adapter;
using MeltaVo.Droid.Source.Views.Timesheet;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Tests.Support;
using Microsoft.Maui.Networking;
using MileFen.Droid.Source.Molecules.Loaders;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class WorkTimesheetWeekTests
    {
        // Job: fill in, save and submit a timesheet week, from the overview's start card. Hours on a
        // day, kilometres as a second line (a tap on Saturday, a day the placement does not offer them, only
        // shows why) and a memo; leaving with unsaved changes asks first (the header's back and the back key; the back key
        // with the line editor open only closes it); a draft (timesheet/save), the week
        // opened again shows the lines (the hours line keeps its name, the footer counts its hours, and it opens in the editor with them), then the submission after its confirmation (timesheet/send); the
        // backend holds the lines and the overview shows the week as submitted.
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
            Assert.False(screen.FindViewById<View>(R.Id.timesheet_submit_submit).Enabled);

            // 8 hours on Monday
            app.Click(Row(card, "Gewerkte uren (100%)"));
            var editor = WaitForEditor(app, screen);
            app.Click(editor.FindViewById<View>(R.Id.hourEditValueButtonMonday));
            editor.FindViewById<WheelVerticalPickerView>(R.Id.working_hours_hour_wheel).SetCurrentItem(8);
            Done(app, screen);
            Assert.Contains("8", WorkFlows.AllTexts(card));

            // a second line: kilometres; Saturday is not offered for them, so tapping it only shows why
            app.Click(Row(card, "Kilometers (100%)"));
            editor = WaitForEditor(app, screen);
            var saturday = editor.FindViewById<View>(R.Id.hourEditValueButtonSaturdayDisabled);
            Assert.True(saturday.IsShown);
            app.Click(saturday);
            Assert.Equal(ViewStates.Visible, editor.FindViewById<View>(R.Id.working_hours_disabled_info_wrapper).Visibility);
            app.Click(editor.FindViewById<View>(R.Id.hourEditValueButtonMonday));
            editor.FindViewById<WheelVerticalPickerView>(R.Id.working_hours_kilometer_ten_wheel).SetCurrentItem(2);
            editor.FindViewById<WheelVerticalPickerView>(R.Id.working_hours_kilometer_one_wheel).SetCurrentItem(5);
            Done(app, screen);
            Assert.Contains("25\nkm", WorkFlows.AllTexts(card));

            app.Click(Row(card, "timesheet_hoursline_memo_text"));
            Assert.True(screen.FindViewById<View>(R.Id.timesheet_submit_memo_editor).IsShown);
            screen.FindViewById<EditText>(R.Id.timesheet_submit_memo_text).Text = "Pauze om 12:00";
            app.Click(screen.FindViewById<View>(R.Id.timesheet_submit_memo_done));
            Assert.Contains("Pauze om 12:00", WorkFlows.AllTexts(card));
            TapHeaderBack(app, screen);
            TapShown(app, screen, screen.ViewModel.ConfirmExitCancelText);
            Assert.Same(screen, app.Current);
            // the back key asks the same; with the line editor open it only closes the editor
            app.Back();
            TapShown(app, screen, screen.ViewModel.ConfirmExitCancelText);
            Assert.Same(screen, app.Current);
            app.Click(Row(card, "8", R.Id.layout_container_inner_line));
            WaitForEditor(app, screen);
            app.Back();
            app.RunUntil(() => !HostApp.ViewsOf<WorkingHoursEditWidgetView>(screen).Any(), "the editor closed");
            Assert.Same(screen, app.Current);
            Assert.True(screen.ViewModel.HasUnsavedChanges);
            app.Click(screen.FindViewById<View>(R.Id.timesheet_submit_save_draft));
            app.RunUntil(() => !screen.ViewModel.HasUnsavedChanges, "the draft saved");
            var stored = StoredHours(app);
            Assert.Equal("DRAFT", (string)stored["status"]);

            // back on the overview, the week is a draft; opened again it shows both lines
            TapHeaderBack(app, screen);
            overview = app.WaitForFragment<TimeSheetOverviewFragment>();
            var week = WeekCard(app, overview, screen.ViewModel.WeekTitle);
            Assert.Equal(ViewStates.Visible, week.StatusViewGroup.Visibility);
            app.Click(week.TopSection);
            screen = app.WaitFor<TimeSheetSubmitView>();
            card = WaitForCard(app, screen);
            Assert.Contains("8", WorkFlows.AllTexts(card));
            Assert.Contains("25\nkm", WorkFlows.AllTexts(card));
            // the filled hours line keeps its name, the footer counts its hours, and it opens in the editor with its hours
            Assert.Equal("Gewerkte uren (100%)", WorkFlows.AllTexts(card).Single(t => t.StartsWith("Gewerkte uren")));
            Assert.EndsWith(" 8", card.FindViewById<TextView>(R.Id.footer_dropdown_trigger_text).Text);
            app.Click(Row(card, "8", R.Id.layout_container_inner_line));
            editor = WaitForEditor(app, screen);
            app.Click(editor.FindViewById<View>(R.Id.hourEditValueButtonMonday));
            Assert.Equal(8, editor.FindViewById<WheelVerticalPickerView>(R.Id.working_hours_hour_wheel).CurrentItemIndex);
            Done(app, screen);

            // a submission without a connection fails: the screen says so and is not left blocked by its loader
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            try
            {
                app.Click(screen.FindViewById<View>(R.Id.timesheet_submit_submit));
                TapShown(app, screen, screen.ViewModel.ConfirmSubmitPositiveOptionText);
                app.RunUntil(() => Toast.LastShown?.Text == screen.ViewModel.TranslatedNoInternetMessage, "the no-connection message");
            }
            finally
            {
                Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            }
            Assert.DoesNotContain(HostApp.ViewsOf<BlockingLoader>(screen), l => l.IsShown);
            Assert.Equal("DRAFT", (string)StoredHours(app)["status"]);

            app.Click(screen.FindViewById<View>(R.Id.timesheet_submit_submit));
            TapShown(app, screen, screen.ViewModel.ConfirmSubmitPositiveOptionText);
            overview = app.WaitForFragment<TimeSheetOverviewFragment>();
            stored = StoredHours(app);
            Assert.Equal("FINAL", (string)stored["status"]);
            var lines = stored.ToJsonString();
            Assert.Contains("\"UREN\"", lines);
            Assert.Contains("\"KM\"", lines);
            Assert.Contains("Pauze om 12:00", lines);
            app.RunUntil(() => WeekCard(app, overview, screen.ViewModel.WeekTitle).StatusViewGroup.Visibility == ViewStates.Gone, "the week shown as submitted");
        }

        /// <summary>Taps the button of the message box that slides in over the screen.</summary>
        private static void TapShown(HostApp app, TimeSheetSubmitView screen, string text)
        {
            app.RunUntil(() => HostApp.ViewsOf<TextView>(screen).Any(t => t.Text == text && t.IsShown), text);
            app.Click(HostApp.ViewsOf<TextView>(screen).First(t => t.Text == text && t.IsShown));
        }

        private static void TapHeaderBack(HostApp app, TimeSheetSubmitView screen)
            => app.Click((View)HostApp.Descendants(screen.FindViewById<View>(R.Id.header_widget_view)).OfType<ImageView>().First().Parent);

        private static JsonObject StoredHours(HostApp app)
            => (JsonObject)((JsonArray)app.Store.FindUser("jan.jansen")["timesheetWeeks"]).OfType<JsonObject>().Single()["placements"][0]["hoursOverview"];

        /// <summary>The clickable part of the card's row that shows the text: a template's row, or a filled line.</summary>
        private static View Row(View card, string text, int clickableId = R.Id.layout_clickable_template)
        {
            View row = HostApp.Descendants(card).OfType<TextView>().First(t => t.Text == text);
            while (row.FindViewById<View>(clickableId) == null) row = (View)row.Parent;
            return row.FindViewById<View>(clickableId);
        }

        private static WorkingHoursEditWidgetView WaitForEditor(HostApp app, TimeSheetSubmitView screen)
        {
            app.RunUntil(() => HostApp.ViewsOf<WorkingHoursEditWidgetView>(screen).Any(w => w.IsShown), "the line editor");
            return HostApp.ViewsOf<WorkingHoursEditWidgetView>(screen).Single();
        }

        /// <summary>The editor's done button, then the editor slides away.</summary>
        private static void Done(HostApp app, TimeSheetSubmitView screen)
        {
            var done = screen.ViewModel.TimesheetTranslationService.Get(TimesheetTextKey.DoneEditing);
            app.Click((View)HostApp.ViewsOf<TextView>(screen).Single(t => t.Text == done).Parent);
            app.RunUntil(() => !HostApp.ViewsOf<WorkingHoursEditWidgetView>(screen).Any(), "the editor closed");
        }

        private static PlacementTimesheetCardWidgetView WaitForCard(HostApp app, TimeSheetSubmitView screen)
        {
            app.RunUntil(() => HostApp.ViewsOf<PlacementTimesheetCardWidgetView>(screen).Any(), "the placement's card");
            return HostApp.ViewsOf<PlacementTimesheetCardWidgetView>(screen).Single();
        }

        /// <summary>The overview's card of the week: the user scrolls down and loads older weeks until it shows.</summary>
        private static TimesheetViewHolder WeekCard(HostApp app, TimeSheetOverviewFragment overview, string weekTitle)
        {
            var list = overview.View.FindViewById<DynamicRecyclerView>(R.Id.fragment_timesheet_recycler).RecyclerView;
            TimesheetViewHolder Card() => list.ViewHolders.OfType<TimesheetViewHolder>().FirstOrDefault(c => c.WeekTextView.Text == weekTitle);
            app.RunUntil(() => list.ViewHolders.OfType<TimesheetViewHolder>().Any(), "the week cards");
            for (var tries = 0; Card() == null && tries < 5; tries++)
            {
                list.ScrollToPosition(list.GetAdapter().ItemCount - 1);
                app.Settle();
                if (Card() == null)
                    app.Click(list.ViewHolders.OfType<TimesheetLoadMoreViewHolder>().Single().ItemView.FindViewById<View>(R.Id.item_listitem_loadmore_button));
            }
            return Card();
        }
    }
}
