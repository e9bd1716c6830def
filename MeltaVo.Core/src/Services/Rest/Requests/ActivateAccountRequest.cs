/*
 * JSON body that carries the activation key for an account activation call.
 */
namespace MeltaVo.Core.Services.Rest.Requests {
    public class ActivateAccountRequest {
        public string activationKey { get; set; }
    }
}
