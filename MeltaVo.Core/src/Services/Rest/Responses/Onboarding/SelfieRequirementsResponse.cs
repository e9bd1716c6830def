/*
 * The single file requirement for a selfie, in the identification file shape.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class SelfieRequirementsResponse : BaseResponse
    {
        public IdentificationFileRequirementJson fileRequirement { get; set; }
    }
}
