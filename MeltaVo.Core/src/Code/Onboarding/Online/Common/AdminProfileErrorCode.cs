/*
 * Profile error codes; unlike the address, bank and contact sets, FieldMissing is member zero, and
 * Unknown has no description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminProfileErrorCode
    {
        [Display(Description = "FIELD_MISSING")]
        FieldMissing,

        [Display(Description = "NOT_ALLOWED")]
        NotAllowed,

        [Display(Description = "INVALID_SOCIAL_SECURITY_NUMBER")]
        InvalidSocialSecurityNumber,

        Unknown
    }
}
