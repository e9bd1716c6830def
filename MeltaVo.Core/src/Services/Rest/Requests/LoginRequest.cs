/*
 * Login body with credentials, app and device identifiers, a language, and a flag that disables
 * device registration.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class LoginRequest {
        public string username { get; set; }
        public string password { get; set; }
        public string appUUID { get; set; }
        public string deviceUUID { get; set; }
        public string lang { get; set; }
        public bool disableRegisterDevice { get; set; }
    }
}
