/*
 * Response for one payslip document, wrapping its content as a single string in data.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class PayslipDocumentResponse : BaseResponse
    {
        public PayslipDocumentJson payslipDocument { get; set; }
    }

    public class PayslipDocumentJson
    {
        public string data { get; set; }
    }
}
