/*
 * Abstract base inherited by ShiftJson and ShiftOriginalJson, so a shift and its original snapshot
 * share the same identity, time span, company, task, location and status flags.
 */
using System;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public abstract class BaseShiftJson
    {
        /// <summary>
        /// NullValueHandling.Ignore on a non-nullable long makes Newtonsoft skip a JSON null
        /// instead of failing to convert it, so id and callUpId stay 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long id { get; set; } = 0;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long callUpId { get; set; } = 0;

        /// <summary>
        /// Both dates go through CustomDateTimeConverter; the initializer leaves DateTime.MinValue
        /// until a value is read.
        /// </summary>
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime startDate { get; set; } = new DateTime();

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime endDate { get; set; } = new DateTime();

        public string company { get; set; } = null!;

        public string task { get; set; } = null!;

        public string location { get; set; } = null!;
        public string eventName { get; set; } = null!;

        /// <summary>
        /// Nulls are skipped the same way for all four flags, so a JSON null leaves each one false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool confirmed { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool accepted { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool rejected { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool cancelled { get; set; }
    }
}
