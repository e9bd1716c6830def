/*
 * Result of starting a declaration: its id, a result type and the attachment rules (whether
 * attachments are required, how many are allowed, maximum file size). A JSON null in any of those
 * three rules is skipped, leaving false or 0.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Expenses {
    public class StartExpensesDeclarationResponse : BaseResponse {
        public string declarationId { get; set; }
        public string resultType { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool attachmentsRequired { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int maxAllowedAttachments { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int maxAllowedFileSize { get; set; }
    }
}
