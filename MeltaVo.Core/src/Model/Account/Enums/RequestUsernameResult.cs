/*
 * Enumerates username request outcomes. EmailSend carries SEND and NoAccountExist carries
 * NO_ACCOUNT.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums;
public enum RequestUsernameResult
{
    [Display(Description = "SEND")] EmailSend,
    [Display(Description = "NO_ACCOUNT")] NoAccountExist,
    [Display(Description = "ERROR")] Error
}
