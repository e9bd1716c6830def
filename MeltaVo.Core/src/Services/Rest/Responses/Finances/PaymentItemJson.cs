/*
 * One payment: date, amount, description, bank number and beneficiary text.
 */
using System;

using MeltaVo.Core.Services.Rest.Converters;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class PaymentItemJson
    {
        /// <summary>
        /// Read through CustomDateTimeConverter; this DateTime is not nullable.
        /// </summary>
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime paymentDate { get; set; }
        /// <summary>
        /// A JSON null amount reads as 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal amount { get; set; }
        public string description { get; set; }
        public string bankNumber { get; set; }
        public string beneficiant { get; set; }
    }
}
