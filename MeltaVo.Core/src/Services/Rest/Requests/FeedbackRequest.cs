/*
 * Feedback body with subject and message text plus the sender's operating system and its version.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class FeedbackRequest
    {
        public string? subject { get; set; }
        public string? message { get; set; }
        public string? operatingSystem { get; set; }
        public string? operatingSystemVersion { get; set; }
    }
}
