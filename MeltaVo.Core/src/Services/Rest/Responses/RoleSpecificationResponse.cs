/*
 * Abstract base for replies that describe an account type, role flags, role names and name/value
 * type pairs; the login and rights responses share it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
	public abstract class RoleSpecificationResponse : BaseResponse
	{
		public string iplanAccountType { get; set; }

		/// <summary>
		/// Each Ignore-marked flag here reads as false when the JSON sends null.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool isEmployee { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool isContact { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool isStudent { get; set; }

		public UserRolesJson userRoles { get; set; }

		public List<UserTypeJson> userTypes { get; set; }

		public string talentIdentifier { get; set; }
	}

	public class UserRolesJson
	{
		public List<string> roles { get; set; }
	}

	public class UserTypeJson
	{
		public string name { get; set; }

		public string value { get; set; }
	}
}
