/*
 * Enumerates activation outcomes. ActivationKeyInvalid carries ACTIVATIONKEY_INVALID, with
 * ACTIVATIONKEY written as one word.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum ActivateAccountResultType
    {
        [Display(Description = "SUCCESS")] Success,
        [Display(Description = "ACTIVATIONKEY_INVALID")] ActivationKeyInvalid
    }
}
