/*
 * Reply listing supported countries, each with passport and ID card texts.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class SupportedIdentityDocumentsResponse : BaseResponse
    {
        public List<DocumentCountryJson> supportedCountries { get; set; }
    }
}
