/*
 * A special day with description, start, end and approval text, all held as strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class SpecialDayJson
    {
        public string description { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string approvalProces { get; set; }
    }
}
