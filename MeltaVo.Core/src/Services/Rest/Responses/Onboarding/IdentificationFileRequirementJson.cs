/*
 * Rules for one identification file type: allowed MIME types and minimum and maximum size.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class IdentificationFileRequirementJson
    {
        public string identificationFileType { get; set; }
        public List<string> allowedMimeTypes { get; set; }
        /// <summary>
        /// A JSON null leaves either size at 0 instead of failing deserialization.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long minSize { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long maxSize { get; set; }
    }
}
