/*
 * Enumerates deletion outcomes. PasswordInvalid carries INVALID_PASSWORD, with the words in the
 * other order.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums;
public enum DeleteAccountResultType
{
    [Display(Description = "DELETED")] Deleted,
    [Display(Description = "NOT_ALLOWED")] NotAllowed,
    [Display(Description = "INVALID_PASSWORD")] PasswordInvalid
}
