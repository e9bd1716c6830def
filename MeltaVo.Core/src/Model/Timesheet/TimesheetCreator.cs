/*
 * Names where a timesheet came from: five sources, valued 0 (Online) to 4 (Other), each tagged
 * with an upper-case Display Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Timesheet
{
    public enum TimesheetCreator
    {
        [Display(Description = "ONLINE")]
        Online,

        [Display(Description = "CENTRAL")]
        Central,

        [Display(Description = "UNIT")]
        Unit,

        [Display(Description = "PLAN")]
        Plan,

        [Display(Description = "OTHER")]
        Other,
    }
}
