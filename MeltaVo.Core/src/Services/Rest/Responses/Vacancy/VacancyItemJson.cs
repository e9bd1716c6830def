/*
 * JSON shape for a vacancy: text fields, hour and salary numbers with min and max ranges, a
 * contact person, status flags and facet values.
 */
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Requests.Vacancy;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
	public class VacancyItemJson
	{
		/// <summary>
		/// On a string, Ignore also drops id from written JSON while it is null.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string id { get; set; }

		public string title { get; set; }

		public string description { get; set; }

		public string date { get; set; }

		public string location { get; set; }

		public string education { get; set; }

		public string imageUrl { get; set; }

		/// <summary>
		/// A JSON null for any Ignore-marked number or flag in this class is skipped, leaving 0 or
		/// false, so a sent 0 cannot be told apart from a missing value.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public int hours { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public int minHours { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public int maxHours { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double salary { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double minSalary { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double maxSalary { get; set; }

		public string salaryType { get; set; }

		public string companyName { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool yacht { get; set; }

		/// <summary>
		/// Nested contact details; this is null when the reply omits contactPerson.
		/// </summary>
		public VacancyContactPersonJson contactPerson { get; set; }

		//Vacancy saved on Yacht project by user account
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool saved { get; set; }

		//Vacancy expired on Yacht project.
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool expired { get; set; }

		public List<FacetSearchValuesJson> facetValues { get; set; }
	}

	public class VacancyContactPersonJson
	{
		public string name { get; set; }

		public string phoneNumber { get; set; }

		public string email { get; set; }

		public string linkedInUrl { get; set; }

		public string yachtFunction { get; set; }

		public string yachtProfilePictureUrl { get; set; }
	}
}
