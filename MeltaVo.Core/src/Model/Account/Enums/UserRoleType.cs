/*
 * Enumerates user roles with upper-case Display Description strings. ExternalPayroll maps to
 * EXTERNAL_PAYROLL and ExtraShifts to EXTRA_SHIFTS.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum UserRoleType
    {
        [Display(Description = "HEALTH")] Health,
        [Display(Description = "ADMINISTRATIVE")] Administrative,
        [Display(Description = "EXTERNAL_PAYROLL")] ExternalPayroll,
        [Display(Description = "DORVIMEX")] DORVIMEX,
        [Display(Description = "EXTRA_SHIFTS")] ExtraShifts
    }
}
