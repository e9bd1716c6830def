/*
 * Drives the availability screen as a logged-in user and checks its week pager and day dialogs.
 * The test waits for the current week's page and taps its title to show the options. It moves the
 * pager one page on when the day four days ahead falls in the next week, then opens that day's
 * dialog and a neighbouring free day's dialog by their index in the page's row of days. WeekPage,
 * OpenDay and the day rows are polled with RunUntil, because pages and dialogs only appear once
 * the app has loaded them.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MeltaVo.Droid.Source.Fragments.Availability;
using MeltaVo.Droid.Source.Fragments.Availability.SingleDay;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek;
using MeltaVo.Tests.Support;
using Xunit;
using Dialog = Android.App.Dialog;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class WorkAvailabilityTests
    {
        // Job: availability per week, from the flyout's availability item. The week page of a day four
        // days on (the next week's page when it falls there) lists its seven days (availability/week); the week's
        // title opens the options (new request, today), which show only then; a tap on
        // the day shows its intervals: the approved unavailability, while a free day shows the base availability.
        [Fact]
        public void WeekAndDayAvailability()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("basic_account_check");
            var screen = app.WaitForFragment<AvailabilityFragment>();
            var day = DateTime.Today.AddDays(4);
            // Steps back to Monday. (DayOfWeek + 6) % 7 counts days since Monday, for example
            // Sunday (0) gives 6 and Wednesday (3) gives 2.
            var monday = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));

            var pager = screen.View.FindViewById<ViewPager>(R.Id.availability_view);
            var week = WeekPage(app, screen, DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7)));
            var options = screen.View.FindViewById<View>(R.Id.availability_options);
            // The options take no height until the week's title is tapped.
            Assert.Equal(0, options.Height);
            // Child 0 of the page is its title row. Its child 1 is the title that opens the
            // options.
            app.Click(((ViewGroup)((ViewGroup)week.View).GetChildAt(0)).GetChildAt(1));
            Assert.True(options.Height > 0 && screen.View.FindViewById<View>(R.Id.availability_new_request).Parent == options);
            // When today is Thursday through Sunday, the day four days ahead falls in the next
            // week. Child 2 of the title row moves the pager one page on.
            if (week.StartOfWeek != monday)
            {
                var current = pager.CurrentItem;
                app.Click(((ViewGroup)((ViewGroup)week.View).GetChildAt(0)).GetChildAt(2));
                Assert.Equal(current + 1, pager.CurrentItem);
                week = WeekPage(app, screen, monday);
            }
            var days = (ViewGroup)((ViewGroup)week.View).GetChildAt(1);
            app.RunUntil(() => days.ChildCount == 7, "the week's days");

            var dialog = OpenDay(app, days, (day - monday).Days);
            Assert.Equal("NotAvailable", dialog.AvailabilityDay.Availabilities.Single().Type);
            Assert.Single(dialog.FindViewById<RecyclerView>(R.Id.listViewAvailabilityDayDialog).ViewHolders);
            app.Click(dialog.FindViewById<View>(R.Id.closeClickLayout));
            Assert.False(dialog.IsShowing);

            // The free day is the day after, except when the day is Sunday (index 6). Then
            // Saturday (index 5) is used, so the index stays within the seven rows.
            var free = OpenDay(app, days, (day - monday).Days == 6 ? 5 : (day - monday).Days + 1);
            Assert.Equal("Base_Available", free.AvailabilityDay.Availabilities.Single().Type);
        }

        private static AvailabilityWeekFragment WeekPage(HostApp app, AvailabilityFragment screen, DateTime monday)
        {
            AvailabilityWeekFragment page = null;
            // A page counts only once its View exists, since a page for the right Monday may not
            // have created its views yet.
            app.RunUntil(() => (page = screen.ChildFragmentManager.Fragments.OfType<AvailabilityWeekFragment>()
                .FirstOrDefault(f => f.StartOfWeek.Date == monday && f.View != null)) != null, "the week page");
            return page;
        }

        private static AvailabilityDayDialog OpenDay(HostApp app, ViewGroup days, int index)
        {
            app.Click(days.GetChildAt(index));
            AvailabilityDayDialog dialog = null;
            // Takes the last day dialog in Dialog.Showing.
            app.RunUntil(() => (dialog = Dialog.Showing.OfType<AvailabilityDayDialog>().LastOrDefault()) != null, "the day dialog");
            return dialog;
        }
    }
}
