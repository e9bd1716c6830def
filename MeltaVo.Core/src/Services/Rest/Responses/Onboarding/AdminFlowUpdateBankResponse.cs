/*
 * Reply to a bank update, listing validation errors as field name and error code.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowUpdateBankResponse : BaseResponse
    {
        public List<AdminValidationJson> validationResults { get; set; }
    }
}
