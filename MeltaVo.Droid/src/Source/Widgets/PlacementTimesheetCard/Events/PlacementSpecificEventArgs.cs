/*
 * Event data naming the Placement that an event from a placement timesheet card concerns; it is
 * set once, through the constructor.
 */
using System;

using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Events
{
    public class PlacementSpecificEventArgs : EventArgs
    {
        public PlacementSpecificEventArgs(Placement placement)
        {
            this.Placement = placement;
        }

        public Placement Placement { get; private set; }
    }
}
