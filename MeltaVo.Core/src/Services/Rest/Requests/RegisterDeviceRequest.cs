/*
 * Device registration body: protocol, registration id, model, platform, language, OS version and
 * device name, all optional strings with no format check here.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class RegisterDeviceRequest
    {
        public string? protocol { get; set; }
        public string? registrationId { get; set; }
        public string? model { get; set; }
        public string? platform { get; set; }
        public string? lang { get; set; }
        public string? osVersion { get; set; }
        public string? device { get; set; }
    }
}
