/*
 * Enumerates password reset outcomes. It shares SEND, NO_ACCOUNT and ERROR with
 * RequestUsernameResult and adds NoKnownEmailAddress, carrying NO_EMAIL.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum ResetPasswordResult
    {
        [Display(Description = "SEND")] EmailSend,
        [Display(Description = "NO_EMAIL")] NoKnownEmailAddress,
        [Display(Description = "NO_ACCOUNT")] NoAccountExist,
        [Display(Description = "ERROR")] Error
    }
}
