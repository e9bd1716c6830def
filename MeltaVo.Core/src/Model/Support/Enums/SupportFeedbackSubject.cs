/*
 * Names the subjects a support feedback item can be about, each tagged with an upper-case Display
 * Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportFeedbackSubject
    {
        [Display(Description = "SCHEDULE")]
        Schedule,

        [Display(Description = "AVAILABILITY")]
        Availability,

        [Display(Description = "TIMESHEET")]
        Timesheet,

        [Display(Description = "FINANCE")]
        Finance,

        [Display(Description = "HOME")]
        Home,

        [Display(Description = "MESSAGE")]
        Message,


        /// <summary>
        /// The member name and its description text differ, so matching on the text must use this
        /// exact string.
        /// </summary>
        [Display(Description = "DALDAREN_GO")]
        Go,

        [Display(Description = "NEW_FUNCTIONALITY")]
        NewFunctionality,

        [Display(Description = "OTHER")]
        Other,

        /// <summary>
        /// Vacancy is set to 10 while Other is implicitly 8, so the value 9 belongs to no member.
        /// </summary>
        [Display(Description = "VACANCY")]
        Vacancy = 10
    }
}
