/*
 * JSON shapes for a network profile: the profile itself, which extends the contact shape, plus
 * lookup lists of code and description pairs for disciplines and for what a member offers and
 * expects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class GetProfileResponse : BaseResponse
	{
		public NetworkProfileJson profile { get; set; }
		/// <summary>
		/// These three lists sit alongside the profile's own same-named lists, and both use the
		/// same code and description pair.
		/// </summary>
		public List<NetworkLookupDataJson> disciplines { get; set; }
		public List<NetworkLookupDataJson> offerToNetwork { get; set; }
		public List<NetworkLookupDataJson> expectFromNetwork { get; set; }
	}

	public class NetworkProfileJson : NetworkContactJson
	{
		public string mobile { get; set; }

		public string linkedIn { get; set; }

		public string email { get; set; }

		public string description { get; set; }

		public List<string> workExperienceCurrent { get; set; }

		public List<string> workExperiencePast { get; set; }

		public List<NetworkLookupDataJson> disciplines { get; set; }

		public List<NetworkLookupDataJson> offerToNetwork { get; set; }

		public List<NetworkLookupDataJson> expectFromNetwork { get; set; }
	}

	public class NetworkLookupDataJson
	{
		public string code { get; set; }
		public string description { get; set; }
	}

	public class NetworkContactJson
	{
		public string identifier { get; set; }
		public string surname { get; set; }
		public string name { get; set; }
		public string insertion { get; set; }
		public string function { get; set; }
		/// <summary>
		/// A JSON null for isSelf is skipped, leaving false instead of a conversion error.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool isSelf { get; set; }
	}
}
