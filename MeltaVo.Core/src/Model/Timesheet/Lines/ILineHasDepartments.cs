/*
 * Adds project and department codes with their descriptions to a timesheet line, all as settable
 * strings.
 */
namespace MeltaVo.Core.Model.Timesheet.Lines
{
    public interface ILineHasDepartments
    {
        string ProjectCode { get; set; }

        string DepartmentCode { get; set; }

        string ProjectDescription { get; set; }

        string DepartmentDescription { get; set; }

    }
}
