/*
 * Go registration outcomes; Error is zero, so an unset value reads as Error. Each Invalid member
 * names the rejected field, such as the postal code or age.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoRegisterResultEnum
    {
        [Display(Description = "ERROR")]
        Error,

        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "MISSINGDATA")]
        MissingData,

        [Display(Description = "INVALID_PHONENUMBER")]
        InvalidPhoneNumber,

        [Display(Description = "INVALID_POSTALCODE")]
        InvalidPostalCode,

        [Display(Description = "INVALID_AGE")]
        InvalidAge,

        [Display(Description = "ALREADY_REGISTERED")]
        AlreadyRegistered,
    }
}
