/*
 * Enumerates user type names. Employee carries EMPLOYEE_TYPE, and Unknown has its own UNKNOWN
 * Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums;
public enum UserTypeName
{
    [Display(Description = "ACCOUNT_TYPE")] AccountType,
    [Display(Description = "IPLAN")] Iplan,
    [Display(Description = "EMPLOYEE_TYPE")] Employee,
    [Display(Description = "WORKING")] Working,
    [Display(Description = "UNKNOWN")] Unknown
}
