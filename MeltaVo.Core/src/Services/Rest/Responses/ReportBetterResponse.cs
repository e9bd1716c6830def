/*
 * Adds one result string to the base status code and message.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class ReportBetterResponse : BaseResponse
    {
        public string result { get; set; }
    }
}
