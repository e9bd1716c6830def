/*
 * Event data carrying one availability reason, fixed in the constructor; the private setter stops
 * subscribers from replacing it.
 */
using System;
using MeltaVo.Core.Model.Entities.Availability;

namespace MeltaVo.Droid.Source.Views.Availability.ReasonSelection
{
    public class UnAvailabilityReasonSelectedEventArgs : EventArgs
    {
        #region Constructors

        public UnAvailabilityReasonSelectedEventArgs(AvailabilityReason reason)
        {
            SelectedReason = reason;
        }

        #endregion
        #region Properties

        public AvailabilityReason SelectedReason { get; private set; }

        #endregion
    }
}
