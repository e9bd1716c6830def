namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// resultType is mapped to AddAttachmentResultType, with Error as the fallback.
    /// </summary>
    public class AddAttachmentExpensesResponse
    {
        public string resultType { get; set; }
        public string documentId { get; set; }
    }
}
