/*
 * Holds an activation state, user name and activation key; assigning a null or empty key forces
 * the state to AccountActivationConfirmation.
 */
namespace MeltaVo.Core.Code.Account.CreateAccount
{
    public class ActivatedActivatedNavigationParameter
    {
        public AccountActivationState AccountActivationState { get; set; }

        public string UserName { get; set; }

        private string _activationKey;
        public string ActivationKey
        {
            get => _activationKey;
            set
            {
                // A non-empty key leaves the state unchanged, and assigning AccountActivationState
                // after the key overrides this.
                if (string.IsNullOrEmpty(value))
                    AccountActivationState = AccountActivationState.AccountActivationConfirmation;

                _activationKey = value;
            }
        }
    }
}
