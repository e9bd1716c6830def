/*
 * Builds its view in code: a header row of previous, title and next text views, each publishing a
 * week option message, above a column of day rows. Each view creation makes a new
 * AvailabilityWeekManager for StartOfWeek. The fragment loads the week at once and again on every
 * refresh message, and shows the result on the UI thread. OnDestroyView disposes that manager.
 * Life cycle steps and day clicks are published through a messenger resolved on each call.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Droid.Source.Fragments.Availability.SingleDay;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek
{
    /// <summary>
    /// One page of the availability week pager: the week title with previous and next buttons, and
    /// the week's days with their intervals as loaded by its AvailabilityWeekManager (reloaded on its
    /// refresh message).
    /// It reports its life cycle, the clicked options and the clicked day through the messenger.
    /// </summary>
    public class AvailabilityWeekFragment : Fragment
    {
        private TextView _titleTextView;
        private LinearLayout _daysLayout;
        private AvailabilityWeekManager _weekManager;

        /// <summary>
        /// Leaves StartOfWeek at default(DateTime) and the title empty.
        /// </summary>
        public AvailabilityWeekFragment()
        {
        }

        public AvailabilityWeekFragment(DateTime startOfWeek)
        {
            StartOfWeek = startOfWeek;
            // The title is the week-of-year number from the current culture's calendar. Weeks
            // start on Monday, and the first week is the first one with at least four days in the
            // new year. The number is formatted with the invariant culture.
            WeekTitleText = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(startOfWeek, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).ToString(CultureInfo.InvariantCulture);
        }

        public DateTime StartOfWeek { get; }

        public string WeekTitleText { get; private set; } = string.Empty;

        public void UpdateTitleText(string text)
        {
            // The text is kept even before the view exists, so OnCreateView shows the latest value
            // whichever runs first; null becomes empty.
            WeekTitleText = text ?? string.Empty;
            if (_titleTextView != null)
                _titleTextView.Text = WeekTitleText;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Horizontal };
            var previous = new TextView(Context) { Text = "<" };
            previous.Click += (sender, e) => Publish(new MvxAvailabilityWeekOptionClicked(this, this, WeekFragmentOption.Previous));
            _titleTextView = new TextView(Context) { Text = WeekTitleText };
            _titleTextView.Click += (sender, e) => Publish(new MvxAvailabilityWeekOptionClicked(this, this, WeekFragmentOption.Title));
            var next = new TextView(Context) { Text = ">" };
            next.Click += (sender, e) => Publish(new MvxAvailabilityWeekOptionClicked(this, this, WeekFragmentOption.Next));
            layout.AddView(previous);
            layout.AddView(_titleTextView);
            layout.AddView(next);
            _daysLayout = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            var page = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            page.AddView(layout);
            page.AddView(_daysLayout);
            // A new manager is made for each view, so a view created again after OnDestroyView
            // gets a fresh one.
            _weekManager = new AvailabilityWeekManager(StartOfWeek);
            _weekManager.OnReceiveRefreshMessage += (sender, e) => LoadWeek();
            LoadWeek();
            return page;
        }

        private void LoadWeek()
        {
            // The callback hands the week to the UI thread and returns at once. When the fragment
            // has no activity, the week is not shown. After OnDestroyView the null manager makes
            // this call do nothing.
            _ = _weekManager?.RefreshWeek(null, null, week =>
            {
                Activity?.RunOnUiThread(() => ShowDays(week));
                return Task.CompletedTask;
            }, false);
        }

        private void ShowDays(AvailabilityWeek week)
        {
            if (_daysLayout == null || week == null) return;
            // Old rows are removed so each reload replaces the days instead of adding to them.
            _daysLayout.RemoveAllViews();
            // Days run from Monday to Sunday; a null day gets no row.
            foreach (var day in new[] { week.AvailabilityMonday, week.AvailabilityTuesday, week.AvailabilityWednesday, week.AvailabilityThursday,
                week.AvailabilityFriday, week.AvailabilitySaturday, week.AvailabilitySunday })
            {
                if (day == null) continue;
                // The day's title over its intervals (state, times and reason), shown as in the day dialog.
                var row = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
                row.AddView(new TextView(Context) { Text = day.DayTitleLabel });
                var intervals = new AvailabilityIntervalRecyclerAdapter(Context);
                intervals.SetAvailabilityDay(day);
                var intervalsView = new RecyclerView(Context);
                // Each nested RecyclerView needs its own layout manager to lay out its intervals.
                intervalsView.SetLayoutManager(new LinearLayoutManager(Context));
                intervalsView.SetAdapter(intervals);
                row.AddView(intervalsView);
                // The foreach variable is fresh on each pass, so each row publishes its own day.
                row.Click += (sender, e) => Publish(new MvxAvailabilityDayClickedMessage(this, this, day));
                _daysLayout.AddView(row);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            Publish(new MvxWeekFragmentLifecycleMessage(this, this, WeekFragmentLifeCycleEvent.Created));
        }

        public override void OnResume()
        {
            base.OnResume();
            // Restored is published on every resume, including the first one right after Created.
            Publish(new MvxWeekFragmentLifecycleMessage(this, this, WeekFragmentLifeCycleEvent.Restored));
        }

        public override void OnDestroyView()
        {
            // The manager is disposed and cleared before Destroyed is published, so a LoadWeek
            // after this point does nothing.
            _weekManager?.Dispose();
            _weekManager = null;
            Publish(new MvxWeekFragmentLifecycleMessage(this, this, WeekFragmentLifeCycleEvent.Destroyed));
            base.OnDestroyView();
        }

        private static void Publish(MvxMessage message)
        {
            // When the messenger resolves to null, nothing is published.
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(message);
        }
    }
}
