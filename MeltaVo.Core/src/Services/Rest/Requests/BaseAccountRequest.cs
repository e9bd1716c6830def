/*
 * Email and account type fields shared by the account request bodies.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class BaseAccountRequest {
        public string email { get; set; }
        public string accountType { get; set; }
    }
}
