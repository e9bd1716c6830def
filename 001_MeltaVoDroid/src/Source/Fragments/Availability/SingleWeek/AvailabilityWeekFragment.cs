using System;
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek
{
    /// <summary>
    /// One page of the availability week pager: the week title with previous and next buttons.
    /// It reports its life cycle and the clicked options through the messenger.
    /// </summary>
    public class AvailabilityWeekFragment : Fragment
    {
        private TextView _titleTextView;

        public AvailabilityWeekFragment()
        {
        }

        public AvailabilityWeekFragment(DateTime startOfWeek)
        {
            StartOfWeek = startOfWeek;
            WeekTitleText = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(startOfWeek, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).ToString(CultureInfo.InvariantCulture);
        }

        public DateTime StartOfWeek { get; }

        public string WeekTitleText { get; private set; } = string.Empty;

        public void UpdateTitleText(string text)
        {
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
            return layout;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            Publish(new MvxWeekFragmentLifecycleMessage(this, this, WeekFragmentLifeCycleEvent.Created));
        }

        public override void OnResume()
        {
            base.OnResume();
            Publish(new MvxWeekFragmentLifecycleMessage(this, this, WeekFragmentLifeCycleEvent.Restored));
        }

        public override void OnDestroyView()
        {
            Publish(new MvxWeekFragmentLifecycleMessage(this, this, WeekFragmentLifeCycleEvent.Destroyed));
            base.OnDestroyView();
        }

        private static void Publish(MvxMessage message)
        {
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(message);
        }
    }
}
