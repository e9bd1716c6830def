/*
 * Event data telling whether a day is being edited and which HourEditDay it is, both set once in
 * the constructor.
 */
using System;


namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.Events
{
    public class ActiveDayEditEventArgs
        : EventArgs
    {

        public ActiveDayEditEventArgs(bool hasActiveDay, HourEditDay day)
            : base()
        {

            HasActiveDay = hasActiveDay;
            Day = day;
        }

        public bool HasActiveDay { get; private set; }

        public HourEditDay Day { get; private set; }
    }
}
