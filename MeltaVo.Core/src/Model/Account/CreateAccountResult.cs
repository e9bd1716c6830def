/*
 * Carries the outcome type of an account creation together with an error message text.
 */
using MeltaVo.Core.Model.Account.Enums;

namespace MeltaVo.Core.Model.Account
{
    public class CreateAccountResult
    {
        public CreateAccountResultType ResultType { get; set; }

        public string ErrorMessage { get; set; }
    }
}
