/*
 * Result of a timesheet update: Success (0) or Invalid (1), with upper-case Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Timesheet
{
    public enum TimesheetUpdateStatus
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "INVALID")]
        Invalid,
    }
}
