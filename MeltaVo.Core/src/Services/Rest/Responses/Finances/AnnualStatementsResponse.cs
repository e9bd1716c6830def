/*
 * Reply listing annual statements, each pairing a fiscal year with a document id.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Finances
{
    public class AnnualStatementsResponse : BaseResponse
    {
        public List<AnnualStatementJson> annualStatements { get; set; }
    }
}
