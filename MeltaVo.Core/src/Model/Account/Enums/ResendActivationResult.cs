/*
 * Enumerates resend outcomes: Resend at 0 or NoAccount at 1, each with a Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum ResendActivationResult
    {
        [Display(Description = "RESEND")] Resend,
        [Display(Description = "NO_ACCOUNT")] NoAccount
    }
}
