/*
 * Extends BaseResponse with a list of ExtraShiftJson items. Each item carries times, customer,
 * task, an acceptance flag, links and a ShiftAddressJson. ExtraShiftJson adds info and a
 * publication end date on top of ExtraShiftItemJson.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ExtraShiftsResponse : BaseResponse
    {
        public List<ExtraShiftJson> shifts { get; set; }

        public ExtraShiftsResponse()
        {
        }
    }

    public class ExtraShiftItemJson
    {
        /// <summary>
        /// A JSON null for id or accepted is skipped, so the property keeps 0 or false rather than
        /// failing conversion to a value type.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int id { get; set; }
        
        /// <summary>
        /// These times stay raw strings, unlike BaseShiftJson, whose dates are converted to
        /// DateTime.
        /// </summary>
        public string startTime { get; set; } = null!;
        
        public string endTime { get; set; } = null!;
        
        public string customerName { get; set; } = null!;
        
        public string taskName { get; set; } = null!;
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool accepted { get; set; }
        
        public string location { get; set; } = null!;

        public string phoneNumber { get; set; } = null!;

        public string weburl { get; set; } = null!;

        public string videourl { get; set; } = null!;

        public ShiftAddressJson address { get; set; } = null!;
    }

    public class ExtraShiftJson : ExtraShiftItemJson
    {
        public string info { get; set; } = null!;

        public string publicationEndDate { get; set; } = null!;
    }

    /// <summary>
    /// Every part of the address, country included, is a plain string; ShiftDetailJson reuses this
    /// type.
    /// </summary>
    public class ShiftAddressJson
    {
        public string street { get; set; } = null!;

        public string houseNumber { get; set; } = null!;

        public string houseNumberSuffix { get; set; } = null!;

        public string postalCode { get; set; } = null!;

        public string city { get; set; } = null!;

        public string country { get; set; } = null!;

        public string name { get; set; } = null!;
    }
}
