/*
 * External navigation targets; each member's Display Description holds its string code, such as
 * EXTERNAL_PAYROLL for ExternalPayroll.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Common.Utils.ExternalNavigation
{
    public enum NavigationType
    {
        [Display(Description = "EXTERNAL_PAYROLL")]
        ExternalPayroll,

        [Display(Description = "DORVIMEX_LEAVE")]
        DORVIMEXLeave,

        [Display(Description = "DORVIMEX_BUDGET")]
        DORVIMEXBudget,

        [Display(Description = "EDIT_PROFILE")]
        EditProfile
    }
}
