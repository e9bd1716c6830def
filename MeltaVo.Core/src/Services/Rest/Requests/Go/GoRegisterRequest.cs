/*
 * Go registration body bundling contact, person, address, job option and work experience data with
 * a processing type string. The address and work experience types are written fully qualified,
 * which ties them to the Go model namespace.
 */
using MeltaVo.Core.Services.Rest.Model.Go;

namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoRegisterRequest
    {
        public GoContactDataJson? contact { get; set; }
        public GoPersonDataV2Json? person { get; set; }
        public MeltaVo.Core.Services.Rest.Model.Go.GoAddressJson? address { get; set; }
        public List<GoJobOptionJson>? jobOptions { get; set; }
        public List<MeltaVo.Core.Services.Rest.Model.Go.GoWorkExperienceJson>? workExperiences { get; set; }
        public string? processingType { get; set; }
    }
}
