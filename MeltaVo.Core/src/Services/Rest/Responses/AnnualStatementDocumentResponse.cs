/*
 * Response for one annual statement document, wrapping its content as a single string in data.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class AnnualStatementDocumentResponse : BaseResponse
    {
        public AnnualStatementDocumentJson annualStatementDocument { get; set; }
    }

    public class AnnualStatementDocumentJson
    {
        public string data { get; set; }
    }
}
