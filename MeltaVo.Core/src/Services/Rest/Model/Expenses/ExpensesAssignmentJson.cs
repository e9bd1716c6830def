/*
 * JSON shape of an expenses assignment; JsonProperty maps each property to its camelCase key.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Model.Expenses
{
    public class ExpensesAssignmentJson
    {
        /// <summary>
        /// Null strings here and below are left out when serializing; a missing key leaves the
        /// property null.
        /// </summary>
        [JsonProperty(PropertyName = "assignmentCode", NullValueHandling = NullValueHandling.Ignore)]
        public string AssignmentCode { get; set; }

        [JsonProperty(PropertyName = "entityCode", NullValueHandling = NullValueHandling.Ignore)]
        public string EntityCode { get; set; }

        /// <summary>
        /// Written only when non-zero, and a missing key reads back as 0, so zero and absent cannot
        /// be told apart; the id below behaves the same way.
        /// </summary>
        [JsonProperty(PropertyName = "estimatedAmount", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double EstimatedAmount { get; set; }

        [JsonProperty(PropertyName = "projectAssignmentId", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double ProjectAssignmentId { get; set; }

        [JsonProperty(PropertyName = "projectCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectCode { get; set; }

        [JsonProperty(PropertyName = "projectName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectName { get; set; }
    }
}
