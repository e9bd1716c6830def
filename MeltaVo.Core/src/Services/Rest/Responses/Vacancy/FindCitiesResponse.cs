/*
 * Extends BaseResponse with a city list and a validity flag that reads false when missing or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class FindCitiesResponse : BaseResponse
    {
        public List<string> cities { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isValidCityOrPostalCode { get; set; }
    }
}
