/*
 * Identification restart request with no fields, so it serializes as an empty JSON object.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class IdentificationRestartRequest
    { }
}
