namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// maxAllowedFileSize is a string and is passed through unparsed.
    /// </summary>
    public class StartExpensesDeclarationResponse
    {
        public string maxAllowedFileSize { get; set; }
        public int maxAllowedAttachments { get; set; }
        public bool attachmentsRequired { get; set; }
        public string resultType { get; set; }
        public string declarationId { get; set; }
    }
}
