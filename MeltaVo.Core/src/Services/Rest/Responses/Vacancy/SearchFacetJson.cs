/*
 * JSON shapes for a search facet and its code and label values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
	public class SearchFacetJson
	{
		public string code { get; set; }

		public string label { get; set; }

		/// <summary>
		/// Starts as an empty list, so a reply that lacks values leaves it empty rather than null.
		/// </summary>
		public List<SearchFacetValueJson> values = new List<SearchFacetValueJson>();
	}

	public class SearchFacetValueJson
	{
		public string code { get; set; }

		/// <summary>
		/// Read and written under the JSON name value, not label.
		/// </summary>
		[JsonProperty(PropertyName = "value")]
		public string label { get; set; }
	}
}
