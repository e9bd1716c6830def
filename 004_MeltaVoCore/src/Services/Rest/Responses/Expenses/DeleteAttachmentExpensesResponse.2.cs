namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// resultType is mapped to DeleteAttachmentResultType.
    /// </summary>
    public class DeleteAttachmentExpensesResponse
    {
        public string resultType { get; set; }
    }
}
