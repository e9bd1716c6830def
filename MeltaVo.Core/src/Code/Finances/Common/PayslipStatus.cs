/*
 * Payslip states whose Display Descriptions hold the codes NEW and UPDATE.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Finances.Common
{
    public enum PayslipStatus
    {
        [Display(Description = "NEW")]
        New,

        [Display(Description = "UPDATE")]
        Update,
    }
}
