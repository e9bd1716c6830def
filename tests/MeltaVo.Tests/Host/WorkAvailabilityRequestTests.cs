using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Fragments.Availability;
using MeltaVo.Droid.Source.Fragments.Availability.SingleDay;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek;
using MeltaVo.Droid.Source.Views.Availability;
using MeltaVo.Droid.Source.Views.Availability.ReasonSelection;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Tests.Support;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class WorkAvailabilityRequestTests
    {
        // Job: request or change availability, from the flyout's availability item. "New request" in the options bar:
        // a whole day unavailable without a reason is refused on the screen and nothing is sent (the back key hides that message
        // and the screen stays, also once the screen was paused and resumed); with a reason picked from the
        // list it is sent. Then a day's dialog: available from 09:00 to 17:00. The backend holds both and the week shows them.
        // A third request's accepted message, on a screen paused and resumed, hides on the back key too.
        [Fact]
        public void UnavailableDayAndAvailableTimes()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_account_check");
            var screen = app.WaitForFragment<AvailabilityFragment>();
            var availability = (JsonArray)app.Store.FindUser("jan.jansen")["availability"];
            var held = availability.Count;
            var unavailableDay = DateTime.Today.AddDays(2);
            var availableDay = DateTime.Today.AddDays(3);

            app.Click(screen.View.FindViewById<View>(R.Id.availability_new_request));
            var request = app.WaitFor<AvailabilityRequestView>();
            app.Click(request.FindViewById<View>(R.Id.availability_request_unavailable));
            app.Click(request.FindViewById<View>(R.Id.availability_request_allday));
            Pick(app, request, R.Id.availability_request_start, unavailableDay);
            Pick(app, request, R.Id.availability_request_end, unavailableDay);
            // the screen paused and resumed (the launcher's start over it finishes at once)
            Android.AndroidHost.StartLauncherActivity();
            app.Settle();
            Assert.Same(request, app.Current);
            app.Click(request.FindViewById<View>(R.Id.availability_request_save));
            Assert.Contains("reasonmandatory", HostApp.ViewsOf<MessageWidgetView>(request).Single(m => m.Visibility == ViewStates.Visible).Message);
            Assert.Equal(held, availability.Count);
            // the back key hides the message; the screen stays
            app.Back();
            app.RunUntil(() => HostApp.ViewsOf<MessageWidgetView>(request).All(m => m.Visibility != ViewStates.Visible || m.TranslationY < 0), "the message hidden");
            Assert.Same(request, app.Current);

            Tap(app, request, R.Id.availability_request_reason);
            var reasons = Dialog.Showing.OfType<AvailabilityReasonSelectionDialog>().Single();
            var list = HostApp.Descendants(reasons.Window.DecorView).OfType<RecyclerView>().Single();
            app.Click(list.ViewHolders.OfType<AvailabilityReasonViewHolder>().Single(h => h.UnavailabilityReasonText == "Vakantie").ItemView);
            Assert.False(reasons.IsShowing);
            Save(app, request);
            var sent = availability.OfType<JsonObject>().Single(a => (string)a["type"] == "NotAvailableRequested");
            Assert.Equal("Vakantie", (string)sent["info"]["specialAvailabilityReason"]);
            Assert.Equal(unavailableDay, DateTime.Parse((string)sent["start"]).Date);
            var unavailable = Interval(app, screen, unavailableDay, "availability_states_notavailablerequested");
            Assert.EndsWith("Vakantie", unavailable.ReasonTextView.Text);

            app.Click(DayRow(app, screen, availableDay));
            var dialog = Dialog.Showing.OfType<AvailabilityDayDialog>().Last();
            app.Click(dialog.FindViewById<View>(R.Id.newRequestClickLayout));
            request = app.WaitFor<AvailabilityRequestView>();
            app.Click(request.FindViewById<View>(R.Id.availability_request_available));
            Pick(app, request, R.Id.availability_request_start, availableDay.AddHours(9));
            Pick(app, request, R.Id.availability_request_end, availableDay.AddHours(17));
            Save(app, request);
            sent = availability.OfType<JsonObject>().Single(a => (string)a["type"] == "Available");
            Assert.Equal(availableDay.AddHours(9), DateTime.Parse((string)sent["start"]));
            Assert.Equal(availableDay.AddHours(17), DateTime.Parse((string)sent["end"]));
            var available = Interval(app, screen, availableDay, "availability_states_available");
            Assert.Equal(("09:00", "17:00"), (available.StartTimeTextView.Text, available.EndTimeTextView.Text));

            // the accepted request's message, on a screen paused and resumed, hides on the back key; the screen stays
            app.Click(Dialog.Showing.OfType<AvailabilityDayDialog>().Last().FindViewById<View>(R.Id.newRequestClickLayout));
            request = app.WaitFor<AvailabilityRequestView>();
            Android.AndroidHost.StartLauncherActivity();
            app.Settle();
            app.Click(request.FindViewById<View>(R.Id.availability_request_available));
            Pick(app, request, R.Id.availability_request_start, availableDay.AddHours(18));
            Pick(app, request, R.Id.availability_request_end, availableDay.AddHours(20));
            app.Click(request.FindViewById<View>(R.Id.availability_request_save));
            app.RunUntil(() => HostApp.ViewsOf<ActionMessageWidgetView>(request).Any(m => m.Visibility == ViewStates.Visible && m.TranslationY >= 0), "the accepted request");
            app.Back();
            Assert.Same(request, app.Current);
        }

        /// <summary>Taps an input field of the screen (the field's clickable cover).</summary>
        private static void Tap(HostApp app, Activity screen, int field)
            => app.Click(HostApp.Descendants(screen.FindViewById<View>(field)).Last(v => v.Clickable));

        /// <summary>Picks the date, then the time when the screen asks for one, in the pickers the field opens.</summary>
        private static void Pick(HostApp app, Activity screen, int field, DateTime value)
        {
            Tap(app, screen, field);
            var date = Dialog.Showing.OfType<DatePickerDialog>().Single();
            date.DatePicker.UpdateDate(value.Year, value.Month - 1, value.Day);
            app.Click(date.GetButton((int)DialogButtonType.Positive));
            if (!(Dialog.Showing.OfType<TimePickerDialog>().SingleOrDefault() is TimePickerDialog time)) return;
            time.UpdateTime(value.Hour, value.Minute);
            app.Click(time.GetButton((int)DialogButtonType.Positive));
        }

        /// <summary>Saves, then confirms the accepted request's message, which closes the screen.</summary>
        private static void Save(HostApp app, Activity screen)
        {
            app.Click(screen.FindViewById<View>(R.Id.availability_request_save));
            AppCompatButton ok = null;
            app.RunUntil(() => (ok = HostApp.ViewsOf<ActionMessageWidgetView>(screen).SelectMany(HostApp.Descendants).OfType<AppCompatButton>()
                .FirstOrDefault(b => b.Visibility == ViewStates.Visible && !string.IsNullOrEmpty(b.Text))) != null, "the accepted request");
            app.Click(ok);
            app.RunUntil(() => screen.IsFinishing || screen.IsDestroyed, "the request screen to close");
        }

        private static View DayRow(HostApp app, AvailabilityFragment screen, DateTime day)
        {
            View row = null;
            app.RunUntil(() => (row = ShownDayRow(screen, day)) != null, "the day in the week");
            return row;
        }

        private static View ShownDayRow(AvailabilityFragment screen, DateTime day)
        {
            var monday = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
            var page = screen.ChildFragmentManager.Fragments.OfType<AvailabilityWeekFragment>().FirstOrDefault(f => f.StartOfWeek.Date == monday && f.View != null);
            var days = (ViewGroup)((ViewGroup)page?.View)?.GetChildAt(1);
            return days?.ChildCount == 7 ? days.GetChildAt((day - monday).Days) : null;
        }

        /// <summary>The interval of that state the week page shows under the day, once the week has reloaded with it.</summary>
        private static AvailabilityIntervalViewHolder Interval(HostApp app, AvailabilityFragment screen, DateTime day, string state)
        {
            AvailabilityIntervalViewHolder shown = null;
            app.RunUntil(() => ShownDayRow(screen, day) is View row && (shown = HostApp.Descendants(row).OfType<RecyclerView>().Single().ViewHolders
                .OfType<AvailabilityIntervalViewHolder>().SingleOrDefault(h => h.TitleTextView.Text == state)) != null, "the day's request in the week");
            return shown;
        }
    }
}
