/*
 * Chapter links with a preview language, read from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public partial class VudChapter
    {
        [JsonProperty("url")]
        public List<string> Urls { get; set; }
        [JsonProperty("language")]
        public PreviewLanguageType PreviewDocumentLanguageType { get; set; }
        /// <summary>
        /// Kept out of JSON; gives the first URL, or null when Urls is null or empty.
        /// </summary>
        [JsonIgnore]
        public string Url => Urls?.Count > 0 ? Urls[0] : null;
    }
}
