/*
 * JSON employee record pairing V1 person data with an address.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoRegistrationEmployeeJson
    {
        public GoPersonDataV1Json person { get; set; }

        public GoAddressJson address { get; set; }
    }
}
