/*
 * Report-better body giving betterDay and betterTime as plain strings.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class ReportBetterRequest
    {
        public string? betterDay { get; set; }
        public string? betterTime { get; set; }
    }
}
