/*
 * Response listing payslips grouped by week. Each week carries its year, its number, its start and
 * end dates as strings, and its payslips. Each payslip detail gives fiscal year, period and period
 * type, creation date and week, document id and status. For every numeric field, a JSON null is
 * skipped and the property stays at 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class PayslipsResponse : BaseResponse
    {
        public List<PayslipWeekJson> weeks { get; set; }
    }

    public class PayslipWeekJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int year { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int weekNumber { get; set; }

        public string startDate { get; set; } 

        public string endDate { get; set; }

        public List<PayslipDetailJson> payslips { get; set; }
    }

    public class PayslipDetailJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int fiscalYear { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int period { get; set; }

        public string periodType { get; set; }     
      
        public string creationDate { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int creationWeek { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long documentId { get; set; }

        public string payslipStatus { get; set; }
    }
}
