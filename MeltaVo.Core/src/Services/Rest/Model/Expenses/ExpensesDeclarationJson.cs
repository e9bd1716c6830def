/*
 * JSON shape of one declaration. Its lower-case property names serve as the JSON keys, with no
 * JsonProperty attributes. It holds declared and accepted values, the type, attachments, a
 * processed flag, and the rejection, change and status reasons as plain strings.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Model.Expenses
{
    public class ExpensesDeclarationJson
    {
        public string declarationId { get; set; }
        public ExpensesValues declaredValues { get; set; }
        public ExpensesValues acceptedValues { get; set; }
        public string reasonRejected { get; set; }
        public ExpensesTypeJson expensesType { get; set; }
        public List<ExpensesAttachmentJson> attachments { get; set; }
        public bool processed { get; set; }
        public string changedBy { get; set; }
        public string changeReason { get; set; }
        public string statusReason { get; set; }
    }
}
