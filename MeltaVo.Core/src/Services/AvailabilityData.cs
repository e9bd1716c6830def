/*
 * Mutable holder for one availability entry: its type, a from/to date range, a note and an
 * unavailability reason index.
 */
using System;

namespace MeltaVo.Core.Services
{
    public class AvailabilityData
    {
        public AvailabilityTypes AvailabilityType { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string Note { get; set; }
        public int UnavailabilityReasonIndex { get; set; }
    }
}
