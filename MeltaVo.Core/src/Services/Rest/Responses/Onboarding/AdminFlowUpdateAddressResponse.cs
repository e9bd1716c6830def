/*
 * Reply to an address update, listing validation errors as field name and error code.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowUpdateAddressResponse : BaseResponse
    {
        public List<AdminValidationJson> validationResults { get; set; }
    }
}
