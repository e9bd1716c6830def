/*
 * Holds one event with a name, location and description; both dates are read through
 * CustomDateTimeConverter and, being non-nullable, default to DateTime.MinValue when absent.
 */
using System;
using MeltaVo.Core.Services.Rest.Converters;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftEventJson
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime startDate { get; set; }
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime endDate { get; set; }
        public string name { get; set; }
        public string location { get; set; }
        public string description { get; set; }
    }
}
