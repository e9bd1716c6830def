/*
 * Describes one week by year, week number and start and end dates. Its display text joins both
 * dates as day plus abbreviated month, then adds the year and the week number. The month
 * abbreviations follow the current culture, because DateTime.ToString with a custom pattern uses
 * it.
 */
using System;
using Polly;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public class ExpensesWeek
    {
        public int Year { get; set; }

        public int WeekNumber { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// JsonSerializer for Newtonsoft.Json.
        /// JsonIgnoreAttribute = Ignore when sending request to Backend
        /// </summary>

        [JsonIgnore]
        public string FormattedStartDate
        {
            get
            {
                return StartDate.ToString("dd MMM");
            }
        }

        [JsonIgnore]
        public string FormattedEndDate
        {
            get
            {
                return EndDate.ToString("dd MMM");
            }
        }

        public override string ToString()
        {
            // The year shown comes from Year, not from the dates. A week spanning two calendar
            // years shows only the stored Year.
            return string.Format("{0} - {1} {2} (wk {3})", FormattedStartDate, FormattedEndDate, Year, WeekNumber);
        }
    }
}
