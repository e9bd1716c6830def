/*
 * Response grouping payments by week. Each PaymentWeekJson inherits year, week number, dates and
 * payslips from PayslipWeekJson and adds its payments, each with date, amount, description, bank
 * number and beneficiant.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class PaymentsResponse : BaseResponse
    {
        public List<PaymentWeekJson> weeks { get; set; }
    }

    public class PaymentWeekJson : PayslipWeekJson
    {
        public List<PaymentJson> payments { get; set; }
    }

    public class PaymentJson
    {
        public string paymentDate { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal amount { get; set; }

        public string description { get; set; }

        public string bankNumber { get; set; }

        public string beneficiant { get; set; }
    }
}
