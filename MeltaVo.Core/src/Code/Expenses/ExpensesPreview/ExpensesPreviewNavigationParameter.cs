/*
 * Carries a serialized expense attachment and whether it may be deleted.
 */
namespace MeltaVo.Core.Code.Expenses.ExpensesPreview
{
    public class ExpensesPreviewNavigationParameter
    {
        public string ExpensesAttachmentAsJson { get; set; }

        public bool IsDeletable { get; set; }
    }
}
