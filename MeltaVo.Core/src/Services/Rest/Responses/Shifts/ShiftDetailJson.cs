/*
 * Extends ShiftJson with a memo, instructions, links, a phone number, a ShiftAddressJson and a
 * history list of ShiftHistoryItemJson entries; each of these is null until assigned.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftDetailJson : ShiftJson
    {
        public string memo { get; set; } = null!;
        
        public string instructions { get; set; } = null!;

        public string videoUrl { get; set; } = null!;

        public string webUrl { get; set; } = null!;

        public string phoneNumber { get; set; } = null!;

        public ShiftAddressJson address { get; set; } = null!;

        public List<ShiftHistoryItemJson> history { get; set; } = null!;
    }
}
