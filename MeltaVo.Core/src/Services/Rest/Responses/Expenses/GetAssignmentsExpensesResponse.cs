/*
 * Response listing expense assignments, each a code with a description.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class GetAssignmentsExpensesResponse : BaseResponse {
        public List<ExpensesAssignmentJson> assignments { get; set; }
    }

    public class ExpensesAssignmentJson {
        public string code { get; set; }
        public string description { get; set; }
    }
}
