/*
 * Lists the kinds of support contact, most tagged with an upper-case Display Description; Feedback
 * and ExpensesSupport carry no such attribute, so a lookup of it finds nothing for them.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportContactType
    {
        [Display(Description = "POOL")]
        Pool,

        [Display(Description = "PLACEMENT")]
        Placement,

        [Display(Description = "ONLINE_SUPPORT")]
        OnlineSupport,

        [Display(Description = "APP_SUPPORT")]
        AppSupport,

        [Display(Description = "GO_SUPPORT")]
        GoSupport,
        Feedback,
        ExpensesSupport
    }
}
