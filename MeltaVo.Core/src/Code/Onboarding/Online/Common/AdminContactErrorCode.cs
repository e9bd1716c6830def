/*
 * Contact error codes; the default value is InvalidPhoneNumber (0), while the undescribed Unknown
 * sits last at 3.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminContactErrorCode
    {
        [Display(Description = "INVALID_PHONE_NUMBER")]
        InvalidPhoneNumber,

        [Display(Description = "INVALID_EMAIL")]
        InvalidEmail,

        [Display(Description = "FIELD_MISSING")]
        FieldMissing,

        Unknown
    }
}
