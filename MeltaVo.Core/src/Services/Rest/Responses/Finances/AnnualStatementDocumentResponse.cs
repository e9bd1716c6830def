/*
 * Reply wrapping one annual statement document alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class AnnualStatementDocumentResponse : BaseResponse
    {
        public AnnualStatementDocumentJson annualStatementDocument { get; set; }
    }
}
