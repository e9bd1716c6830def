/*
 * Profile field names; FirstName is zero, and Unknown, last, has no description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminProfileFieldName
    {
        [Display(Description = "FIRST_NAME")]
        FirstName,

        [Display(Description = "SOCIAL_SECURITY_NUMBER")]
        SocialSecurityNumber,

        Unknown
    }
}
