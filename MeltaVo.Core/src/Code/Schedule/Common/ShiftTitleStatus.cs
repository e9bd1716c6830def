/*
 * Enumerates shift title statuses, each paired with an upper-case Display Description string.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common;
public enum ShiftTitleStatus
{
    [Display(Description = "CONFIRMED")] Confirmed,
    [Display(Description = "ACCEPTED")] Accepted,
    [Display(Description = "REJECTED")] Rejected,
    [Display(Description = "CANCELLED")] Cancelled,
    /// <summary>
    /// From here the member names and Description strings use opposite word order, for example
    /// TimeChanged carries CHANGED_TIME.
    /// </summary>
    [Display(Description = "CHANGED_TIME")] TimeChanged,
    [Display(Description = "CHANGED_LOCATION")] LocationChanged,
    [Display(Description = "CHANGED_SHIFT")] ShiftChanged,
    [Display(Description = "CHANGED_TASK")] TaskChanged,
    /// <summary>
    /// None comes last, at value 8.
    /// </summary>
    [Display(Description = "NONE")] None
}
