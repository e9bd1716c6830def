/*
 * Holds a start and an end DateTime, each parsed by CustomDateTimeConverter; ShiftOriginalJson
 * refers to this type as overlap.
 */
using System;
using MeltaVo.Core.Services.Rest.Converters;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftOverlapJson
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime startDate { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime endDate { get; set; }
    }
}
