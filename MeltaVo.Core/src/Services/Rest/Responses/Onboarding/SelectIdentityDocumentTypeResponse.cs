/*
 * Reply to choosing a document type: a result string and the file requirements for that type.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class SelectIdentityDocumentTypeResponse : BaseResponse
    {
        public string selectIdentityDocumentTypeResult { get; set; }
        public List<IdentificationFileRequirementJson> fileRequirements { get; set; }
    }
}
