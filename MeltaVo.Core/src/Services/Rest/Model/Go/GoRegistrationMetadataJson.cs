/*
 * JSON registration metadata: option lists for countries, job options, experiences and educations,
 * plus a minimal age and the employee's data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoRegistrationMetadataJson
    {
        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null is skipped, leaving minimalAge at 0 instead
        /// of failing to convert to int.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int minimalAge;

        public List<GoJobCountryJson> countries { get; set; }

        public List<GoJobOptionJson> jobOptions { get; set; }

        public List<GoJobExperienceJson> experiences { get; set; }

        public List<GoJobEducationJson> educations { get; set; }

        public GoRegistrationEmployeeJson employee { get; set; }
    }
}
