/*
 * Maps a fixed set of 100 pages to weeks: the middle page is the current week, and each other page
 * lies a whole number of weeks before or after it, starting on Monday. Pages are built on demand
 * as week fragments for their Monday. The host uses the reverse mapping to jump to the week of a
 * given date. Saved state keeps the adapter bundle but drops per-page fragment states.
 */
using System;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Android.OS;
using MileFen.Core.Extensions;
using MeltaVo.Core.Messages;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek;

namespace MeltaVo.Droid.Source.Fragments.Availability
{
    public class AvailabilityWeekPagerAdapter : FragmentStatePagerAdapter
    {
        /// <summary>
        /// With the current week at position 50, pages reach 50 weeks back (position 0) and 49
        /// weeks forward (position 99).
        /// </summary>
        private const int MaxAvailabilityPages = 100;

        public AvailabilityWeekPagerAdapter(FragmentManager fragManager) : base(fragManager) {}

        public override int Count => MaxAvailabilityPages;

        public int CurrentWeekPosition => Count / 2;

        public int GetWeekNumberForPosition(int position) => GetDateTimeForPosition(position).GetWeekOfYear();
        
        /// <summary>
        /// Returns a whole-week offset from this week's Monday: a week starting 14 days later gives
        /// 14 / 7 = 2 and position 52, and one starting 21 days earlier gives -3 and position 47.
        /// </summary>
        public int GetPositionForDateTime(DateTime dateTime)
        {
            var startOfCurrentWeek = DateTime.Now.StartOfWeek(DayOfWeek.Monday);
            var receivedYear = dateTime.GetYearOfWeek();
            var receivedWeek = dateTime.GetWeekOfYear();

            var startOfReceivedDate = DateTimeExtensions.GetFirstDayOfWeek(receivedYear, receivedWeek);

            // The cast truncates the day count before the integer division by 7.
            var weeksOffset = (int)(startOfReceivedDate - startOfCurrentWeek).TotalDays / 7;
            
            return CurrentWeekPosition + weeksOffset;
        }

        /// <summary>
        /// Accepts positions from 0 through MaxAvailabilityPages inclusive.
        /// </summary>
        public bool CanPresentPosition(int position) => position > -1 && position <= MaxAvailabilityPages;

        public DateTime GetDateTimeForItem(int position) => GetDateTimeForPosition(position);
    
        public override Fragment GetItem(int position)
        {
            var firstDayOfWeek = GetDateTimeForPosition(position);
            var fragment = CreateAvailabilityFragment(firstDayOfWeek);

            return fragment;
        }

        /// <summary>
        /// All three branches come to this week's Monday plus (position - 50) × 7 days, e.g.
        /// position 47 gives 21 days earlier; DateTime.Now is read on each call, so page dates
        /// follow the clock.
        /// </summary>
        private DateTime GetDateTimeForPosition(int position)
        {
            DateTime startOfWeek;

            if (position == CurrentWeekPosition)
            {
                startOfWeek = DateTime.Now.StartOfWeek(DayOfWeek.Monday);
            }
            else if (position < CurrentWeekPosition)
            {
                var weeksBeforeCurrentWeek = CurrentWeekPosition - position;
                var weeksBeforeCurrentWeekDays = weeksBeforeCurrentWeek * 7;

                var previousWeekStartDay = DateTime.Now.StartOfWeek(DayOfWeek.Monday).AddDays(-weeksBeforeCurrentWeekDays);
                startOfWeek = previousWeekStartDay;
            }
            else
            {
                var weeksAfterCurrentWeek = position - CurrentWeekPosition;
                var weeksAfterCurrentWeekDays = weeksAfterCurrentWeek * 7;

                var nextWeekStartDay = DateTime.Now.StartOfWeek(DayOfWeek.Monday).AddDays(weeksAfterCurrentWeekDays);
                startOfWeek = nextWeekStartDay;
            }

            return startOfWeek;
        }

        private AvailabilityWeekFragment CreateAvailabilityFragment(DateTime dateTime)
        {
            var weekFragment = new AvailabilityWeekFragment(dateTime);
            return weekFragment;
        }

        /// <summary>
        /// FragmentStatePagerAdapter keeps per-page fragment states under "states"; setting it to
        /// null loses each page's saved fragment state, so restored pages start fresh from GetItem.
        /// </summary>
        public override IParcelable SaveState()
        {
            Bundle states = base.SaveState() as Bundle;
            states?.PutParcelableArray("states", null);

            return states;
        }
    }
}
