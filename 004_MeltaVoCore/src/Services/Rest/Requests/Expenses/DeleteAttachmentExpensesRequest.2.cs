namespace MeltaVo.Core.Services.Rest.Requests.Expenses
{
    /// <summary>
    /// JSON body for deleting an attachment from a declaration.
    /// </summary>
    public class DeleteAttachmentExpensesRequest
    {
        public string declarationId { get; set; }
        public string documentId { get; set; }
    }
}
