/*
 * Project kind of InvoiceData that adds no members of its own.
 */
namespace MeltaVo.Core.Model.Timesheet
{
    public class InvoiceProject : InvoiceData
    {
        public InvoiceProject()
        {
        }
    }
}
