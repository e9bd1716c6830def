/*
 * Per-declaration attachment limits: whether attachments are required, the maximum count and the
 * maximum file size.
 */
namespace MeltaVo.Core.Code.Expenses.Common
{
    public class ExpensesMetadata
    {
        public string DeclarationId { get; set; }
        public bool AttachmentsRequired { get; set; }
        public int MaxAllowedAttachments { get; set; }
        public int MaxAllowedFileSize { get; set; }

    }
}
