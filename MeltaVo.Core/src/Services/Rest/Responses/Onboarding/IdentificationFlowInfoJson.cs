/*
 * State of the identification flow: status, step list and the selected identity document type.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class IdentificationFlowInfoJson
    {
        public string identificationFlowStatus { get; set; }
        public List<IdentificationFlowStepInfoJson> steps { get; set; }
        public string selectedIdentityDocumentType { get; set; }
    }
}
