/*
 * Reply wrapping one payslip document alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class PayslipDocumentResponse : BaseResponse
    {
        public PayslipDocumentJson payslipDocument { get; set; }
    }
}
