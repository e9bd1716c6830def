/*
 * Request body carrying only the activation key for account activation.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class ActivateAccountRequest
    {
        public string? activationKey { get; set; }
    }
}
