/*
 * Department kind of InvoiceData that adds no members of its own.
 */
namespace MeltaVo.Core.Model.Timesheet
{
    public class InvoiceDepartment : InvoiceData
    {
        public InvoiceDepartment()
        {
        }
    }
}
