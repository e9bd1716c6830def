/*
 * Enumerates account creation outcomes. Created is 0, so an unset value equals Created.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum CreateAccountResultType
    {
        [Display(Description = "CREATED")] Created,
        [Display(Description = "USERNAME_INUSE")] UsernameInUse,
        [Display(Description = "PASSWORD_INVALID")] PasswordInvalid
    }
}
