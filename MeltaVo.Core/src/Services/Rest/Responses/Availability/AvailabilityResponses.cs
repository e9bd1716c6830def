/*
 * Availability lookup responses. One carries color schemes with a name, a description, and
 * foreground and background color strings. The other carries unavailability reasons, each with an
 * integer index and display text.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class ColorCodesResponse : BaseResponse
    {
        public List<AvailabilityColorSchemeJson>? colorCodes { get; set; }
    }

    public class AvailabilityColorSchemeJson
    {
        public string? name { get; set; }
        public string? description { get; set; }
        public string? foregroundColor { get; set; }
        public string? backgroundColor { get; set; }
    }

    public class UnavailabilityReasonsResponse : BaseResponse
    {
        public List<AvailabilityReasonJson>? unavailabilityReasons { get; set; }
    }

    public class AvailabilityReasonJson
    {
        /// <summary>
        /// A JSON null index is skipped on reading, which leaves the default 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int unavailabilityReasonIndex { get; set; }
        public string? unavailabilityReasonText { get; set; }
    }
}
