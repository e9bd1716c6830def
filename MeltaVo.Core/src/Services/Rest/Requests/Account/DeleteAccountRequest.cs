/*
 * Request body for account deletion, carrying only the account password.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class DeleteAccountRequest
    {
        public string? password { get; set; }
    }
}
