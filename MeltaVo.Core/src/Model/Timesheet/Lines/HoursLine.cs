using System.Text;
using Newtonsoft.Json;

namespace MeltaVo.Core.Model.Timesheet.Lines
{
	/// <summary>
	/// Implementation of <see cref="DayLine{T}"/> using a <see cref="HoursDayEntry"/>
	/// </summary>
	public class HoursLine : DayLine<HoursDayEntry>{
        /// <summary>
        /// Whether or not this line is for allowance hours
        /// </summary>
        public bool AllowanceHours { get; set; }

        /// <summary>
        /// Total number of hours for this line, are all calculated for every value change in the object
        /// </summary>
        [JsonIgnore]
        public int TotalHours => GetTotalHours();

        /// <summary>
        /// Total number of hours for this line from the overview, are all calculated for every value change in the object
        /// </summary>
        [JsonIgnore]
        public int TotalOverviewHours => GetTotalHours(true);

        /// <summary>
        /// Total number of minutes for this line, are all calculated for every value change in the object
        /// </summary>
        [JsonIgnore]
        public int TotalMinutes => GetTotalMinutes();

        /// <summary>
        /// Total number of minutes for this line from the overview, are all calculated for every value change in the object
        /// </summary>
        [JsonIgnore]
        public int TotalOverviewMinutes => GetTotalMinutes(true);

        /// <summary>
        /// When overview is true, neutral and allowance lines count as zero, so they do not affect
        /// the overview totals.
        /// </summary>
        int GetTotalHours(bool overview = false)
        {
            var total = GetHours(Monday, overview)
                        + GetHours(Tuesday, overview)
                        + GetHours(Wednesday, overview)
                        + GetHours(Thursday, overview)
                        + GetHours(Friday, overview)
                        + GetHours(Saturday, overview)
                        + GetHours(Sunday, overview);

            // Negative lines subtract from the week total. For example, 3 hours on a Negative line
            // gives -3.
            var resultNumSign = ValueCountType == TimesheetValueCountType.Minus ? -1 : 1;
            return total * resultNumSign;
        }

        int GetTotalMinutes(bool overview = false)
        {
            var total = GetMinutes(Monday, overview)
                        + GetMinutes(Tuesday, overview)
                        + GetMinutes(Wednesday, overview)
                        + GetMinutes(Thursday, overview)
                        + GetMinutes(Friday, overview)
                        + GetMinutes(Saturday, overview)
                        + GetMinutes(Sunday, overview);

            var resultNumSign = ValueCountType == TimesheetValueCountType.Minus ? -1 : 1;
            return total * resultNumSign;
        }

        /// <summary>
        /// Generates a text based on the total hours and total minutes for this line. Is calculated on every value change
        /// </summary>
        [JsonIgnore]
        public string TotalHoursText => GetTotalHoursText(TotalHours, TotalMinutes);

        /// <summary>
		/// Generates a text based on the total hours and total minutes
		/// </summary>
		public static string GetTotalHoursText(int totalHours, int totalMinutes, bool overview = false)
        {
            var total = new StringBuilder();
            // Hours and minutes are first folded into one minute count, so a minute value above 59
            // carries over. For example, 1 h and 90 min gives 150 minutes, shown as "2:30".
            var totalMins = totalHours * 60 + totalMinutes;
            var hours = totalMins / 60;
            var minutes = totalMins % 60;
            var negative = false;
            if (minutes < 0)
            {
                minutes *= -1;
                // Integer division truncates toward zero, so a negative total under an hour has
                // zero hours and would lose its sign. For example, -30 minutes gives hours 0 and
                // minutes -30, shown as "-0:30", while -90 gives "-1:30" because the hours keep
                // the sign.
                negative = hours == 0;
            }
            if (negative)
            {
                total.Append("-");
            }
            total.Append(hours);
            // Whole hours are shown without a minute part. For example, 120 minutes is shown as
            // "2".
            if (minutes != 0)
            {
                total.Append(":");
                // Single-digit minutes are zero-padded. For example, 65 minutes is shown as
                // "1:05".
                if (minutes < 10)
                {
                    total.Append("0");
                }
                total.Append(minutes);
            }
            return total.ToString();
        }

        int GetHours(HoursDayEntry entry, bool overview)
        {
            // Empty days count as zero.
            if (entry == null || (overview && IsNeutralLine()))
            {
                return 0;
            }
            return entry.Hours;
        }
        
        int GetMinutes(HoursDayEntry entry, bool overview)
        {
            if (entry == null || (overview && IsNeutralLine()))
            {
                return 0;
            }
            return entry.Minutes;
        }

        /// <summary>
        /// Allowance lines are treated as neutral whatever their count type is.
        /// </summary>
        bool IsNeutralLine() => AllowanceHours || ValueCountType == TimesheetValueCountType.Neutral;

        public override DayTemplateType GetTemplateType() => DayTemplateType.Hours;
    }
}
