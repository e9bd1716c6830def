/*
 * Identifies one payslip document by its numeric id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Finances
{
    public class PayslipDocumentRequest
    {
        public long documentId { get; set; }
    }
}
