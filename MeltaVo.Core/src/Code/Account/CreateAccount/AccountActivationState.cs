/*
 * Activation screen states, numbered from 1, so zero matches none.
 */
namespace MeltaVo.Core.Code.Account.CreateAccount
{
    public enum AccountActivationState
    {
        AccountCreationConfirmation = 1,
        AccountActivationConfirmation,
        InactivatedAccountFailure
    }
}
