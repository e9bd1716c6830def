/*
 * Reply wrapping one consultant contact alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class PreboardingContactResponse : BaseResponse
    {
        public ConsultantContactJson contact { get; set; }
    }
}
