/*
 * Pairs a history date, parsed by CustomDateTimeConverter, with a historyType string that starts
 * null.
 */
using System;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftHistoryItemJson
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime historyDate { get; set; }

        public string historyType { get; set; } = null!;
    }
}
