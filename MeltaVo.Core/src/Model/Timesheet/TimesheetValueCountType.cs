/*
 * How a timesheet value counts: Minus, Plus or Neutral; Minus is described as MIN, not MINUS.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Timesheet
{
    public enum TimesheetValueCountType
    {
        [Display(Description = "MIN")]
        Minus,

        [Display(Description = "PLUS")]
        Plus,

        [Display(Description = "NEUTRAL")]
        Neutral
    }
}
