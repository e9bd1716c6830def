/*
 * Request payload naming one payslip document by its id.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class PayslipDocumentRequest
    {
        public long documentId { get; set; }
    }
}
