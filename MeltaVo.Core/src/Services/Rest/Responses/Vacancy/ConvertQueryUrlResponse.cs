/*
 * Extends BaseResponse with search criteria: free text, a city, a radius, minimum and maximum
 * hours, and a list of FacetSearchValuesJson; the ints read 0 when their keys are absent.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class ConvertQueryUrlResponse : BaseResponse
    {
        public string text { get; set; }
        public string city { get; set; }
        public int radius { get; set; }
        public int minHours { get; set; }
        public int maxHours { get; set; }
        public List<FacetSearchValuesJson> facetValues { get; set; }

        public ConvertQueryUrlResponse()
        {
        }
    }
}
