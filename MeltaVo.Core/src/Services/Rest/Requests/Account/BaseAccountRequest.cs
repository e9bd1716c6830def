/*
 * Account request bodies: email and account type form the base, and account creation extends it
 * with a password and a language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class BaseAccountRequest
    {
        public string? email { get; set; }
        public string? accountType { get; set; }
    }

    public class CreateAccountRequest : BaseAccountRequest
    {
        public string? password { get; set; }
        public string? languageType { get; set; }
    }
}
