/*
 * Response listing holiday balances per payment administration, with hours, amount and hour tariff
 * as decimals and the reference date and key kept as strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static System.Decimal;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class HolidayBalanceResponse : BaseResponse
    {
        public List<HolidayBalanceJson> balances { get; set; }
    }

    public class HolidayBalanceJson
    {
        /// <summary>
        /// A JSON null leaves the decimal at 0 instead of failing deserialisation.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal holidayHours { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal holidayAmount { get; set; }
        public string namePaymentAdministration { get; set; }
        public string referenceDate { get; set; }
        public string key { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal hourTariff { get; set; }

    }
}
