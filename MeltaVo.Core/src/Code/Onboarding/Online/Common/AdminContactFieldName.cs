/*
 * Contact field names, PhoneNumber and Email, plus Unknown, which has no Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminContactFieldName
    {
        [Display(Description = "PHONE_NUMBER")]
        PhoneNumber,

        [Display(Description = "EMAIL")]
        Email,

        Unknown
    }
}
