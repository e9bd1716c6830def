/*
 * Body that carries the username for a password reset request.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class ResetPasswordRequest {
        public string username { get; set; }
    }
}
