/*
 * Content of one payslip document, held as a single string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class PayslipDocumentJson
    {
        public string data { get; set; }
    }
}
