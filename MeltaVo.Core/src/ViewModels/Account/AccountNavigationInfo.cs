/*
 * Carries a username, activation state and optional activation key between account screens.
 * Account creation sends it as JSON.
 */
namespace MeltaVo.Core.ViewModels.Account
{
    public class AccountNavigationInfo
    {
        private string mActivationKey = string.Empty;

        /// <summary>
        /// Lets a serializer create an empty instance and then fill in the properties.
        /// </summary>
        public AccountNavigationInfo()
        {

        }

        public AccountNavigationInfo(string username, AccountActivationState accountActivationState, string activationkey = null)
        {
            UserName = username;
            AccountActivationState = accountActivationState;
            // Assigned after the state, so a non-empty key overrides the state passed in.
            ActivationKey = activationkey;
        }

        public string UserName { get; set; }

        public AccountActivationState AccountActivationState { get; set; }
        public string ActivationKey
        {
            get => mActivationKey;
            set
            {
                mActivationKey = value;
                // A non-empty key forces AccountActivationConfirmation. A null or empty key leaves
                // the state as it was.
                if (!string.IsNullOrEmpty(value))
                {
                    AccountActivationState = AccountActivationState.AccountActivationConfirmation;
                }
            }
        }
    }
}
