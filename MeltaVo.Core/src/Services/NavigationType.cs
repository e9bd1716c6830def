using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Common navigation Identifiers, used to bridge between backend-defined navigation
    /// items and the hard-coded ones.
    ///
    /// See backend model "NavigationEntryType" for more information.
    /// </summary>
    public enum NavigationType
    {
        /// <summary>
        /// User navigation type, shows external payroll subview
        /// </summary>
        [Display(Description= "EXTERNAL_PAYROLL")]
        ExternalPayroll = 0,

        /// <summary>
        /// User navigation type, shows leave overview
        /// </summary>
        [Display(Description = "DORVIMEX_LEAVE")]
        DORVIMEXLeave = 1,

        /// <summary>
        /// User navigation type, shows budget overview
        /// </summary>
        [Display(Description = "DORVIMEX_BUDGET")]
        DORVIMEXBudget = 2,

        /// <summary>
        /// Edit profile
        /// </summary>
        [Display(Description = "EDIT_PROFILE")]
        EditProfile = 3,
    }
}
