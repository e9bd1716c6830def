/*
 * A code and description pair whose text form is just the description.
 */
namespace MeltaVo.Core.Code.Expenses.Common
{
    public class ExpensesAssignment
    {
        public string Code { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
