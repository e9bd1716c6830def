/*
 * Account operations: password reset, requesting a username by email, account creation, activation
 * and resending activation, credential checks, and privacy statement acceptance. Most calls report
 * through callbacks: success carries a result specific to the operation, and failure carries a
 * ServiceStatus. VerifyAccountAsync instead returns the status directly, ValidatePassword runs
 * synchronously, and PrivacyStatementChangedAsync returns only a bool.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;

namespace MeltaVo.Core.Services
{
    public interface IAccountService
    {
        Task ResetPasswordAsync(string username, 
            Func<ResetPasswordResult, Task> onSuccess, 
            Func<ServiceStatus, Task> onFailure);

        Task RequestUsernameAsync(string email, 
            Func<RequestUsernameResult, Task> onSuccess, 
            Func<ServiceStatus, Task> onFailure);

        Task CreateAccountAsync(
            AccountActivationType accountActivationType, 
            string email, 
            string password, 
            Func<CreateAccountResultType, Task> onSuccess,            
            Func<ServiceStatus, Task> onFailure);

        Task ResendActivationAsync(
            AccountActivationType accountActivationType, 
            string email, 
            Func<ResendActivationResult, Task> onSuccess,            
            Func<ServiceStatus, Task> onFailure);

        Task ActivateAccountAsync(
            string activationKey, 
            Func<ActivateAccountResult, Task> onSuccess,
            Func<ServiceStatus, Task> onFailure);

        Task<ServiceStatus> VerifyAccountAsync(string username, string password);

        PasswordValidationResult ValidatePassword(string password);

        Task AcceptPrivacyStatementAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task<bool> PrivacyStatementChangedAsync();
    }
}
