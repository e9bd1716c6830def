/*
 * Account verification body with a key, a password and an account identifier, all optional
 * strings.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class VerifyAccountRequest
    {
        public string? key { get; set; }
        public string? password { get; set; }
        public string? accountIdentifier { get; set; }
    }
}
