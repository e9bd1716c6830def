/*
 * One day in a cluster schedule: its date, its jobs, and display values derived from DayDate that
 * JsonIgnore keeps out of JSON.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Go.Common
{
    public class GoClusterDay
    {
        public DateTime DayDate { get; set; }

        public List<GoClusterJob> ClusterJobs { get; set; }

        /// <summary>
        /// A new color is built from three color arguments on each read.
        /// </summary>
        [JsonIgnore]
        public Color DateTextColor => new OpcoOverrideColor(
            SolneriaColors.BrandPrimary, RalrenorColors.BrandPrimary1, PrinoraColors.Grey80);

        /// <summary>
        /// Passes the day-of-month pattern "dd" to the Convert extension; DayAbbr uses "ddd".
        /// </summary>
        [JsonIgnore]
        public string DayNumber => DayDate.Convert("dd");

        [JsonIgnore]
        public string DayAbbr => DayDate.Convert("ddd");
    }
}
