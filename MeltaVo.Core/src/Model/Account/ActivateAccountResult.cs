/*
 * Carries the outcome of an account activation and whether the user is logged on.
 */
using MeltaVo.Core.Model.Account.Enums;

namespace MeltaVo.Core.Model.Account
{
    public class ActivateAccountResult
    {
        public ActivateAccountResultType Result { get; set; }

        public bool IsLoggedOn { get; set; }
    }
}
