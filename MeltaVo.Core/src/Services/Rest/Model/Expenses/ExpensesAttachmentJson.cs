/*
 * An attachment reference inside a declaration: its document id and location.
 */
namespace MeltaVo.Core.Services.Rest.Model.Expenses
{
    public class ExpensesAttachmentJson
    {
        public string documentId { get; set; }
        public string location { get; set; }
    }
}
