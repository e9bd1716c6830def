/*
 * Account creation body: the base email and account type, plus a password.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class CreateAccountRequest : BaseAccountRequest {
        public string password { get; set; }
    }
}
