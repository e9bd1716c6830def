/*
 * Enumerates shift history entry kinds. Each member except Unknown carries an upper-case Display
 * Description string.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common;
public enum ShiftHistoryType
{
    [Display(Description = "CALLEDUP")] CalledUp,
    [Display(Description = "CONFIRMED")] Confirmed,
    [Display(Description = "ACCEPTED")] Accepted,
    [Display(Description = "REJECTED")] Rejected,
    [Display(Description = "CANCELLED")] Cancelled,
    [Display(Description = "CHANGED_CALLEDUP")] ChangedCalledUp,
    [Display(Description = "CHANGED_SHIFT")] ChangedShift,

    /// <summary>
    /// Unknown has no Description and takes the value 7. The default value is CalledUp, 0, not
    /// Unknown.
    /// </summary>
    Unknown
}
