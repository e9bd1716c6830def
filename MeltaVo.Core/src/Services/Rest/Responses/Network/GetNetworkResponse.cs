/*
 * JSON shapes for a network map: locations with coordinates, each holding companies with counts
 * and flags.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class GetNetworkResponse : BaseResponse
	{
		/// <summary>
		/// A JSON null here is skipped rather than failing conversion, so the bool stays false; the
		/// same holds for every Ignore-marked number or bool below.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool isSignedIn { get; set; }

		public List<CompanyLocationJson> locations { get; set; }
	}

	public class CompanyLocationJson
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double latitude { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double longitude { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool active { get; set; }

		public List<CompanyJson> companies { get; set; }
	}

	public class CompanyJson
	{
		public string companyIdentifier { get; set; }

		public string name { get; set; }

		/// <summary>
		/// Counts are long, so a missing or null count reads as 0.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public long currentWorking { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public long workingHasBeenWorking { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool active { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool headOffice { get; set; }
	}
}
