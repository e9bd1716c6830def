/*
 * Marks submitted hours as Draft (0) or Final (1), with upper-case Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Timesheet
{
    public enum HoursSubmitStatus
    {
        [Display(Description = "DRAFT")]
        Draft,

        [Display(Description = "FINAL")]
        Final,
    }
}
