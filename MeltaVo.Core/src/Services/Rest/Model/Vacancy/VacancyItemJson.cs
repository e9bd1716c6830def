/*
 * JSON models for a vacancy: title, date, image, saved and expired flags, facet values, metadata
 * items, content blocks, and contact and application content, plus a simple type and description
 * item.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class VacancyItemJson
    {
        /// <summary>
        /// A null id is left out when written and skipped when read.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string id { get; set; }

        public string title { get; set; }

        /// <summary>
        /// Read and written as yyyy-MM-dd through CustomDateConverter, so no time of day is
        /// written.
        /// </summary>
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime date { get; set; }

        public string imageUrl { get; set; }

        /// <summary>
        /// A JSON null here or on expired is skipped, leaving the flag false rather than failing to
        /// convert.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool saved { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool expired { get; set; }

        public List<FacetSearchValuesJson> facetValues { get; set; }

        public List<VacancyMetadataItemJson> metadataItems { get; set; }

        public List<VacancyContentJson> contentBlocks { get; set; }

        public ContactVacancyContentJson contactContent { get; set; }

        public ApplicationVacancyContentJson applicationContent { get; set; }
    }

    public class VacancyMetadataItemJson
    {
        public string type { get; set; }

        public string description { get; set; }
    }
}
