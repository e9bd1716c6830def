/*
 * Holds a consultant's contact card and availability as returned by GetConsultantContactAsync, all
 * as strings except a numeric last-update stamp.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    public partial class ConsultantContact
    {
        [JsonProperty("employeeFirstName")]
        public string EmployeeFirstName { get; set; }

        [JsonProperty("employeeLastName")]
        public string EmployeeLastName { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("extension")]
        public string Extension { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("availableDays")]
        public string AvailableDays { get; set; }

        /// <summary>
        /// Availability bounds stay raw strings; no time parsing happens in this class.
        /// </summary>
        [JsonProperty("availableFrom")]
        public string AvailableFrom { get; set; }
        [JsonProperty("availableTil")]
        public string AvailableTil { get; set; }

        /// <summary>
        /// The JSON key lastUpdatedAt fills a differently named long; its unit is not converted
        /// here.
        /// </summary>
        [JsonProperty("lastUpdatedAt")]
        public long LastUpdatedTimestampUtc { get; set; }
    }
}
