/*
 * Reply to submitting identification: a result string and the file types still missing.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class IdentificationSubmitResponse : BaseResponse
    {
        public string identificationSubmitResult { get; set; }
        public List<string> missingFileTypes { get; set; }
    }
}
