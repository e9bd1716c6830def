/*
 * Response holding a list of health entries; every entry field, dates included, stays the raw JSON
 * string, so no date format is checked here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class HealthReportResponse : BaseResponse
    {
        public List<HealthEntryJson> entries { get; set; }
    }

    public class HealthEntryJson
    {
        public string firstSicknessDate { get; set; }
        public string creationDate { get; set; }
        public string recoveryDate { get; set; }
        public string expectedRecoveryDate { get; set; }
        public string phoneNumber { get; set; }
        public string sicknessType { get; set; }
    }
}
