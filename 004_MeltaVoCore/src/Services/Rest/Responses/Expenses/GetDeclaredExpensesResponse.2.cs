using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Expenses
{
    /// <summary>
    /// Allowed types and declarations for one week, not yet filtered by type.
    /// </summary>
    public class GetDeclaredExpensesResponse
    {
        public List<ExpensesTypeJson> allowedExpensesTypes { get; set; }
        public List<ExpensesDeclarationJson> declarations { get; set; }
    }
}
