/*
 * File requirement as JSON: width and height fill MinWidthPx and MinHeightPx, and mimeTypes fills
 * the ContentTypes array.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public partial class IdentificationFileRequirement
    {
        [JsonProperty("width")]
        public int MinWidthPx { get; set; }
        [JsonProperty("height")]
        public int MinHeightPx { get; set; }
        [JsonProperty("mimeTypes")]
        public string[] ContentTypes { get; set; }
    }
}
