/*
 * Extends BaseResponse with an address and the allowedCountrys list of AdminCountryJson entries.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowAddressResponse : BaseResponse
    {
        public AdminAddressJson address { get; set; }
        public List<AdminCountryJson> allowedCountrys { get; set; }
    }
}
