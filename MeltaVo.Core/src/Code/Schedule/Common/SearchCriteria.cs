/*
 * Query parameters for a shift search: an optional date written through a custom converter, a week
 * offset, and shift-type filters.
 */
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;
using System;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class SearchCriteria
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? Date { get; set; }

        public int WeekOffset { get; set; }

        public List<ShiftType> Filters { get; set; }
    }
}
