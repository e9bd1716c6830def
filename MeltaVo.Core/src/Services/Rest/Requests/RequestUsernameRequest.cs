/*
 * Body that carries the email address for a username request.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class RequestUsernameRequest {
        public string email { get; set; }
    }
}
