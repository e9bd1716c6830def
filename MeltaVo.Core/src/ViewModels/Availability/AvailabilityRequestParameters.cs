/*
 * Holds the year, month and day an availability request starts from, plus a flag telling whether
 * the caller supplied that date or it fell back to the current local date.
 */
using System;
namespace MeltaVo.Core.ViewModels.Availability
{
    public class AvailabilityRequestParameters
    {
        public AvailabilityRequestParameters(DateTime startDateTime)
        {
            HasSpecificDateTime = true;
            FillDateTimeInfo(startDateTime);
        }

        public AvailabilityRequestParameters()
        {
            HasSpecificDateTime = false;
            FillDateTimeInfo(DateTime.Now);
        }

        /// <summary>
        /// Copies only the date parts; any time of day is dropped.
        /// </summary>
        private void FillDateTimeInfo(DateTime dateTime)
        {
            this.Year = dateTime.Year;
            this.Month = dateTime.Month;
            this.Day = dateTime.Day;
        }

        public bool HasSpecificDateTime { get; private set; }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int Day { get; private set; }
    }
}
