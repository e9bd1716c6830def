/*
 * Request body for the username request, carrying only an email address.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class RequestUsernameRequest
    {
        public string? email { get; set; }
    }
}
