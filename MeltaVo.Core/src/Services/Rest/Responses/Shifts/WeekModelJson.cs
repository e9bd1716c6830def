/*
 * Identifies a week by year, number, and start and end dates parsed by CustomDateConverter; a JSON
 * null year or weekNumber is skipped, leaving 0.
 */
using System;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class WeekModelJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int year { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int weekNumber { get; set; }
        
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime startDate { get; set; }
        
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime endDate { get; set; }
    }
}
