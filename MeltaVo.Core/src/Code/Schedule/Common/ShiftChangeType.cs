/*
 * Kinds of shift change: working hours, task, location, or an undescribed None.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public enum ShiftChangeType
    {
        // ReSharper disable once InconsistentNaming
        [Display(Description = "WORKINGHOURS")]
        WorkingHours,

        [Display(Description = "TASK")]
        Task,

        [Display(Description = "LOCATION")]
        Location,

        None
    }
}
