/*
 * Account request body that adds an activation type to the base fields.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class ResendActivationRequest : BaseAccountRequest {
        public string activationType { get; set; }
    }
}
