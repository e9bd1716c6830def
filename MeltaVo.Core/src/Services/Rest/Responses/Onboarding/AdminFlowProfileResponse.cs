/*
 * The admin profile plus a list naming which of its fields may be edited.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowProfileResponse : BaseResponse
    {
        public AdminProfileJson profile { get; set; }
        public List<string> editableFields { get; set; }
    }
}
