/*
 * Wraps an expense type name; StartTravelDeclarationAsync fills it from ExpensesType.Travel.
 */
namespace MeltaVo.Core.Services.Rest.Model.Expenses
{
    public class ExpensesTypeJson
    {
        public string name { get; set; }
    }
}
