/*
 * Profile save body: contact fields, a description and three lists of codes. Unlike
 * FacetSearchValuesJson.valueCodes, these lists are not initialized, so they stay null unless
 * assigned.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Requests.Network {
    public class SaveProfileRequest {
        //contact
        public string function { get; set; }
        public string mobile { get; set; }
        public string linkedIn { get; set; }
        public string email { get; set; }
        public string description { get; set; }

        public List<string> disciplineCodes { get; set; }

        public List<string> offerToNetworkCodes { get; set; }
        public List<string> expectFromNetworkCodes { get; set; }
    }
}
