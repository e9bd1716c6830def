/*
 * Repeats the week fields of WeekModelJson rather than inheriting them, and adds the ShiftJson
 * list for that week.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class WeekShiftsJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int year { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int weekNumber { get; set; }
        
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime startDate { get; set; }
        
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime endDate { get; set; }

        /// <summary>
        /// The list starts null, so it stays null unless the payload carries an array, even an
        /// empty one.
        /// </summary>
        public List<ShiftJson> shifts { get; set; } = null!;
    }
}
