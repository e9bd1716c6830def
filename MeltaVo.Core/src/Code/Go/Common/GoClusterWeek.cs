/*
 * One week of cluster days with its number and date range. Suffix formats both ends with "d MMMM",
 * joins them with " - ", and is left out of JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MileFen.Core.Extensions;

namespace MeltaVo.Core.Code.Go.Common
{
    public class GoClusterWeek
    {
        private const string suffixDateFormat = "d MMMM";

        [JsonIgnore]
        public string Suffix => WeekStartDate.Convert(suffixDateFormat) + " - " + WeekEndDate.Convert(suffixDateFormat);

        public string WeekNumber { get; set; }

        public DateTime WeekStartDate { get; set; }

        public DateTime WeekEndDate { get; set; }

        public List<GoClusterDay> ClusterDays { get; set; }
    }
}
