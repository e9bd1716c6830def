/*
 * Enumerates support action kinds. Each member carries an upper-case Display Description, and all
 * but Unknown take the form NAME_ACTION.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportActionType
    {
        [Display(Description = "CONTACT_ACTION")] ContactAction,
        [Display(Description = "BUG_ACTION")] BugAction,
        [Display(Description = "FEEDBACK_ACTION")] FeedbackAction,
        [Display(Description = "RATE_ACTION")] RateAction,
        [Display(Description = "UPDATE_ACTION")] UpdateAction,
        [Display(Description = "WEB_ACTION")] WebAction,
        [Display(Description = "FILE_ACTION")] FileAction,
        /// <summary>
        /// Unknown is last at value 7 and carries its own UNKNOWN Description.
        /// </summary>
        [Display(Description = "UNKNOWN")] Unknown
    }
}
