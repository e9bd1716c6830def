/*
 * The user's profile: an active flag, locations, and code-description lists for job profiles,
 * skills and others.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoProfileResponse : BaseResponse
    {
        /// <summary>
        /// A JSON null leaves active as false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool active { get; set; }
        public List<GoLocationJson> locations { get; set; }
        public List<GoItemJson> jobProfiles { get; set; }
        public List<GoItemJson> skills { get; set; }
        public List<GoItemJson> others { get; set; }
    }
}
