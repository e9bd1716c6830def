/*
 * Result of an availability check: a status string and per-job-option availabilities typed from
 * Model.Go.
 */
using System.Collections.Generic;

using MeltaVo.Core.Services.Rest.Model.Go;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoValidateAvailabilityResponse : BaseResponse
    {
        public string status { get; set; }
        public List<GoJobOptionAvailabilityJson> jobOptionAvailabilities { get; set; }
    }
}
