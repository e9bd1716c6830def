/*
 * Holds one timesheet's computed totals, mostly as minute counts alongside display strings, with
 * no logic of its own.
 */
namespace MeltaVo.Core.Code.Shifts.Common
{
    public class TimesheetRegisterData
    {
        /// <summary>
        /// These nullable totals can be null, while the plain doubles further down read 0 when
        /// never set.
        /// </summary>
        public double? RoughWorkTotalMinutes { get; set; }
        public double? ProcessedWorkTotalMinutes { get; set; }
        public string ProcessedWorkTotalHoursString { get; set; }
        public double? TotalBreakMinutes { get; set; }
        public string ProcessedWorkTotalString { get; set; }
        public string RoughWorkTotalString { get; set; }
        public string ProcessedTravelTotalString { get; set; }
        public double? ProcessedTravelTotalMinutes { get; set; }
        public string TotalBreakString { get; set; }
        public string SalaryFormulaMinutesString { get; set; }

        public string LongestPeriodWithoutBreakString { get; set; }

        /// <summary>
        /// This and BreaklawAdjusted below are two distinct bools with similar names.
        /// </summary>
        public bool BreakLawCorrected { get; set; }
        public string GrossAllowanceString { get; set; }
        public double GrossAllowanceMinutes { get; set; }

        public double InconvenientHoursDurationMinutes { get; set; }
        public string InconvenientHoursDurationString { get; set; }

        public double TravelTimeDurationMinutes { get; set; }
        public string TravelTimeDurationString { get; set; }

        /// <summary>
        /// The end time is held only as a string.
        /// </summary>
        public string WorkEnd { get; set; }

        public bool BreaklawAdjusted { get; set; }     
        /// <summary>
        /// An int, separate from the double GrossAllowanceMinutes above.
        /// </summary>
        public int GrossAllowance { get; set; }     
    }
}
