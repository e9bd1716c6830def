/*
 * Event arguments carrying the availability day that was clicked, fixed at construction.
 */
using MeltaVo.Core.Model.Entities.Availability;
using System;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek
{
    public class DayClickedEventArgs : EventArgs
    {
        public DayClickedEventArgs(AvailabilityDay day)
        {
            ClickedDay = day;
        }

        public AvailabilityDay ClickedDay { get; private set; }
    }
}
