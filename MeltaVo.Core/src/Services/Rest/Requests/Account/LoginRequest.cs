/*
 * Login body with credentials, app and device identifiers, language, and a disableRegisterDevice
 * flag that is sent as false unless set.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class LoginRequest
    {
        public string? username { get; set; }
        public string? password { get; set; }
        public string? appUUID { get; set; }
        public string? deviceUUID { get; set; }
        public string? lang { get; set; }
        public bool disableRegisterDevice { get; set; }
    }
}
