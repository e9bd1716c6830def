/*
 * Lists the shortcut topics support can offer, valued 0 to 8, each with an upper-case Display
 * Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportShortcutType
    {
        [Display(Description = "FINANCES")]
        Finances,

        [Display(Description = "TIMESHEET")]
        Timesheet,

        [Display(Description = "ONBOARDING")]
        Onboarding,

        /// <summary>
        /// Each of the five Onboarding_ members pairs with a description of the form ONBOARDING_
        /// followed by its suffix in upper case, so names and texts line up.
        /// </summary>
        [Display(Description = "ONBOARDING_GENERAL")]
        Onboarding_General,

        [Display(Description = "ONBOARDING_IDIN")]
        Onboarding_Idin,

        [Display(Description = "ONBOARDING_LBV")]
        Onboarding_LBV,

        [Display(Description = "ONBOARDING_VUD")]
        Onboarding_VUD,

        [Display(Description = "ONBOARDING_ID")]
        Onboarding_ID,

        [Display(Description = "EXPENSES")]
        Expenses,
    }
}
