/*
 * Extends BaseResponse with a list of SearchFacetJson entries from Model.Vacancy, null when the
 * key is absent.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class SearchFacetsResponse : BaseResponse
    {
        public List<MeltaVo.Core.Services.Rest.Model.Vacancy.SearchFacetJson> facets { get; set; }

        public SearchFacetsResponse()
        {
        }
    }
}
