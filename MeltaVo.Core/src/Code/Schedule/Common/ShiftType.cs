/*
 * Enumerates shift kinds with explicit values 0 to 3, each with a Display Description string.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common;
public enum ShiftType
{
    [Display(Description = "ACTIONABLE")] Actionable = 0,
    [Display(Description = "NEW")] New = 1,
    [Display(Description = "CHANGED")] Changed = 2,
    [Display(Description = "CANCELLED")] Cancelled = 3,

    /// <summary>
    /// Unknown takes the implicit value 4 and has no Description.
    /// </summary>
    Unknown

}
