/*
 * Account base fields plus an activation type, for resending activation.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class ResendActivationRequest : BaseAccountRequest
    {
        public string? activationType { get; set; }
    }
}
