using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Services;
using MeltaVo.Core.Model.Account.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Account.Services
{
    /// <summary>
    /// Account calls report through callbacks: onSuccess gets the typed result and onFailure gets
    /// the ServiceStatus, instead of the Task carrying a value.
    /// </summary>
    public interface IAccountService
    {
        /// <summary>
        /// Gets the password rules from the server so the create and reset forms can check input
        /// against the same rules.
        /// </summary>
        Task GetPasswordRequirementsAsync(Func<List<PasswordRequirement>, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Resets password for an account.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="onSuccess">Action to execute if the service succeeds.</param>
        /// <param name="onFailure">Action to execute if the service fails.</param>
        Task ResetPasswordAsync(string username, Func<ResetPasswordResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Requests a `username` which will be sent over email for a given `email`
        /// </summary>
        /// <param name="email">The email to which to send the `username`</param>
        Task RequestUsernameAsync(string email, Func<RequestUsernameResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Creates an account with an email and password.
        /// </summary>
        /// <param name="email">Email.</param>
        /// <param name="password">Password.</param>
        /// <param name="onSuccess">Action to execute if the service succeeds.</param>
        /// <param name="onFailure">Action to execute if the service fails.</param>
        Task CreateAccountAsync(AccountActivationType accountActivationType, string email, string password, Func<CreateAccountResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Checks if an account can be deleted.
        /// </summary>
        /// <param name="onSuccess">Action to execute if the service succeeds.</param>
        /// <param name="onFailure">Action to execute if the service fails.</param>
        Task MayDeleteAccountAsync(Func<MayDeleteAccountResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Deletes an account.
        /// </summary>
        /// <param name="password">Password.</param>
        /// <param name="onSuccess">Action to execute if the service succeeds.</param>
        /// <param name="onFailure">Action to execute if the service fails.</param>
        Task DeleteAccountAsync(string password, Func<DeleteAccountResultType, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Resends the activation instructions to the contact.
        /// </summary>
        /// <param name="email">Email.</param>
        /// <param name="onSuccess">Action to execute if the service succeeds.</param>
        /// <param name="onFailure">Action to execute if the service fails.</param>
        Task ResendActivationAsync(AccountActivationType accountActivationType, string email, Func<ResendActivationResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Activates the account of the contact using a passcode, which is sent along with the account activation instructions.
        /// </summary>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="onSuccess">Action to execute if the service succeeds.</param>
        /// <param name="onFailure">Action to execute if the service fails.</param>
        Task ActivateAccountAsync(string activationKey, Func<ActivateAccountResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Checks the credentials directly and returns the status instead of taking callbacks, so
        /// callers can branch on the result inline.
        /// </summary>
        Task<ServiceStatus> VerifyAccountAsync(string username, string password);

        /// <summary>
        /// Records on the server that the user accepted the current privacy statement.
        /// </summary>
        Task AcceptPrivacyStatementAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);
        /// <summary>
        /// True when the privacy statement changed since the user last accepted it, which means
        /// acceptance is needed again.
        /// </summary>
        Task<bool> PrivacyStatementChangedAsync();

        /// <summary>
        /// Resets the session data for AccountService to it's initial state.
        /// </summary>
        void ResetSessionData();
    }
}
