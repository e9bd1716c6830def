/*
 * Classifies support replies; the first four members carry upper-case Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportReplyType
    {
        [Display(Description = "NORMAL")]
        Normal,

        [Display(Description = "POSITIVE")]
        Positive,

        [Display(Description = "NEGATIVE")]
        Negative,

        [Display(Description = "ERROR")]
        Error,
        /// <summary>
        /// Has no Display attribute, unlike the other members; its implicit value is 4.
        /// </summary>
        NegativeWithMessage
    }
}
