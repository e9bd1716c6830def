/*
 * Starts an expense declaration of a given type for a year and week. Because int can never be
 * null, the null-ignoring setting does not apply, and an unset year or week is 0.
 */
using MeltaVo.Core.Services.Rest.Responses.Expenses;

namespace MeltaVo.Core.Services.Rest.Requests.Expenses {
    public class StartExpensesDeclarationRequest {
        public ExpensesTypeJson expensesType { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int year { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int weekNumber { get; set; }
    }
}
