/*
 * Lists declared expenses and the allowed expense types. Each declaration has an id, name, status,
 * disapproval reason, amount, type and attachments; each attachment has a document id, file name
 * and file type. A JSON null amount is skipped and stays 0. StartExpensesDeclarationRequest also
 * uses ExpensesTypeJson.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class GetDeclaredExpensesResponse : BaseResponse {
        public List<ExpensesDeclarationJson> declarations { get; set; }
        public List<ExpensesTypeJson> allowedExpensesTypes { get; set; }
    }

    public class ExpensesDeclarationJson {
        public string declarationId { get; set; }
        public string name { get; set; }
        public string status { get; set; }
        public string disapproveReason { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double amount { get; set; }
        public ExpensesTypeJson expensesType { get; set; }
        public List<ExpensesAttachmentJson> attachments { get; set; }
    }

    public class ExpensesTypeJson {
        public string name { get; set; }
    }

    public class ExpensesAttachmentJson {
        public string documentId { get; set; }
        public string fileName { get; set; }
        public string fileType { get; set; }
    }
}
