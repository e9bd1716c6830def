/*
 * Lists expense weeks, each with a year, week number, start date and end date. The dates are
 * parsed by CustomDateConverter instead of the default date handling. A JSON null year or week is
 * skipped and reads as 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class ExpensesWeekResponse : BaseResponse {
        public List<ExpensesWeekJson> weeks { get; set; }
    }

    public class ExpensesWeekJson {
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
