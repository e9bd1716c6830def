/*
 * Outcomes of approving an extra shift: one success, seven specific non-success codes and a
 * generic Error last at 8.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public enum ApproveExtraShiftResultEnum
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "EMPLOYEE_ALREADY_PLANNED")]
        EmployeeAlreadyPlanned,
        
        /// <summary>
        /// Member name and description diverge here, so search for either text when tracing this
        /// code.
        /// </summary>
        [Display(Description = "VIOLATON_OF_WORKINGHOURS_ACT")]
        ViolationOfWorkingHours,
        
        [Display(Description = "EMPLOYEE_NOT_EMPLOYED")]
        EmployeeNotEmployed,
        
        [Display(Description = "SHIFT_PROVISIONED")]
        ShiftProvisioned,
        
        [Display(Description = "EMPLOYEE_SICK")]
        EmployeeSick,
        
        [Display(Description = "EMPLOYEE_NOT_ELIGIBLE")]
        EmployeeNotEligible,
        
        [Display(Description = "EXPIRED")]
        Expired,
        
        [Display(Description = "ERROR")]
        Error

    }
}
