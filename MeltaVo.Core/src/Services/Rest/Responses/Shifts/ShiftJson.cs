/*
 * Extends BaseShiftJson with change tracking, allowed actions, an original snapshot as
 * ShiftOriginalJson, a title status and offer state; ShiftDetailJson and WeekShiftsJson build on
 * it.
 */
using System;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftJson : BaseShiftJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool hasChanged { get; set; }

        /// <summary>
        /// The date is nullable here, so a missing change date stays null instead of becoming
        /// DateTime.MinValue; offerDate works the same way.
        /// </summary>
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? lastChangeDate { get; set; } = null;

        public List<ShiftChangeTypeJson> changes { get; set; }

        public List<ShiftAllowedActionJson> allowedActions { get; set; }

        public ShiftOriginalJson original { get; set; }

        public string shiftTitleStatus { get; set; } = null!;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isOffered { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? offerDate { get; set; }
    }
}
