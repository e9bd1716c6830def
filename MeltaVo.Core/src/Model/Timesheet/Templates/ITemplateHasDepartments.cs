/*
 * Gives a line template its department and project lists and a read-only LineTemplateType saying
 * which kind it is.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Timesheet.Templates
{
    public interface ITemplateHasDepartments
    {
        List<InvoiceDepartment> Departments { get; set; }

        List<InvoiceProject> Projects { get; set; }

        LineTemplateType TemplateType { get; }
    }
}
