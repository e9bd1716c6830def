/*
 * Password reset request body, carrying only the username.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class ResetPasswordRequest
    {
        public string? username { get; set; }
    }
}
