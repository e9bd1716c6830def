/*
 * Verification body with a key, a password and an account identifier.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class VerifyAccountRequest {
        public string key { get; set; }
        public string password { get; set; }
        public string accountIdentifier { get; set; }
    }
}
