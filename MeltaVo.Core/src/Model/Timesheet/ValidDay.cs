/*
 * Names the seven weekdays with upper-case Display Descriptions, Monday 0 through Sunday 6.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Timesheet
{
    public enum ValidDay
    {
        /// <summary>
        /// Numbering starts at Monday, unlike System.DayOfWeek where Sunday is 0, so a plain cast
        /// between the two shifts every day.
        /// </summary>
        [Display(Description = "MONDAY")]
        Monday,

        [Display(Description = "TUESDAY")]
        Tuesday,

        [Display(Description = "WEDNESDAY")]
        Wednesday,

        [Display(Description = "THURSDAY")]
        Thursday,

        [Display(Description = "FRIDAY")]
        Friday,

        [Display(Description = "SATURDAY")]
        Saturday,

        [Display(Description = "SUNDAY")]
        Sunday

    }
}
