/*
 * One availability interval with start, end and type as unparsed strings, plus its optional
 * details.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class AvailabilityIntervalJson
    {
        public string start { get; set; }
        public string end { get; set; }
        public string type { get; set; }
        public AvailabilityInfoJson info { get; set; }
    }
}
