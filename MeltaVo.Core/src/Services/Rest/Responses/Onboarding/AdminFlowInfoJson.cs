/*
 * State of the admin flow: a status string, its step list, the selected sign method and the
 * allowed sign methods as plain strings.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowInfoJson
    {
        public string adminFlowStatus { get; set; }
        public List<AdminFlowStepInfoJson> steps { get; set; }
        public string selectedSignMethod { get; set; }
        public List<string> allowedSignMethods { get; set; }
    }
}
