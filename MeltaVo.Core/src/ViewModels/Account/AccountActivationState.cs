namespace MeltaVo.Core.ViewModels.Account
{
    /// <summary>
    /// This enumeration specifies the current state of the account activation system.
    /// </summary>
    public enum AccountActivationState
    {
        /// <summary>
        /// When a new account has been created, this value is used to indicate
        /// that this has been done.
        /// </summary>
        AccountCreationConfirmation = 1,

        /// <summary>
        /// When an inactivated account has been activated, this value is used to indicate
        /// that this has been done.
        /// </summary>
        AccountActivationConfirmation,

        /// <summary>
        /// This value is used to indicate that the user attempted to sign
        /// into an account that is currently inactivated, and this activation
        /// failed.
        /// </summary>
        InactivatedAccountFailure
    }
}
