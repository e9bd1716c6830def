namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// Raw attachment bytes.
    /// </summary>
    public class GetAttachmentExpensesResponse
    {
        public byte[] data { get; set; }
    }
}
