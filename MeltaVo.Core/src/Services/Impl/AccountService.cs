/*
 * Wraps the account endpoints of the mobile REST API: each async method builds a request object,
 * sends it through the injected MobileApiService, and either returns a value or calls exactly one
 * of its onSuccess/onFailure callbacks. CreateAccountAsync and ActivateAccountAsync share state
 * through the LastCreateAccount properties. A successful creation keeps the email and password,
 * and a later successful activation on the same instance uses them to register the user and then
 * clears them. VerifyAccountAsync relies on the user already held in UserRepository and stores the
 * token it receives there. Password validation runs locally with regex and character checks and no
 * network call.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses.Account;
using MeltaVo.Core.Utils;
using System.Text.RegularExpressions;

namespace MeltaVo.Core.Services.Impl
{
    public class AccountService : IAccountService
    {
        private const string EmailValidatePattern =
            @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";

        /// <summary>
        /// Each pattern is used with Regex.IsMatch as a lookahead, so it only asks whether its
        /// character class occurs anywhere in the password; matching is case-sensitive.
        /// </summary>
        private const string PasswordHasAtLeastOneUpercaseCharacterPattern = @"(?=.*[A-Z])";
        /// <summary>
        /// Only a lowercase a–z letter satisfies this check, so a password such as ABC12345 sets
        /// HasAtLeastOneLetter to false.
        /// </summary>
        private const string PasswordHasAtLeastOneLetterPattern = @"^(?=.*[a-z])";
        private const string PasswordHasAtLeastOneNumberPattern = @"(?=.*\d)";
        /// <summary>
        /// A password containing any one character from this set makes
        /// PasswordContainsInvalidCharacter return true; the set includes the double quote, the
        /// backslash and the space.
        /// </summary>
        private const string PasswordInvalidCharacters = @"/,#&<>:';""?=%\ ";

        /// <summary>
        /// Relative resource paths for MobileApiService: the privacy-statement flag is read with a
        /// GET and every other call here is a POST.
        /// </summary>
        private const string VerifyAccountResource = @"account/verifyUser";
        private const string ResetPasswordResource = @"account/resetPassword";
        private const string RequestUsernameResource = @"account/requestUsername";
        private const string CreateAccountResource = @"account/create";
        private const string ActivateAccountResource = @"account/activate";
        private const string ResendActivationResource = @"account/activate/resend";
        private const string PrivacyStatementChangedGetResource = @"account/privacyStatement/changed";
        private const string AcceptPrivacyStatementPostResource = @"account/privacyStatement/accept";

       
        // īstermiņa atmiņa lai uzzinātu informāciju par createAccount gadījumā
        public string LastCreateAccountUsername { get; set; }
        public string LastCreateAccountPassword { get; set; }

        /// <summary>
        /// These services are filled in by MvvmCross property injection rather than through a
        /// constructor, so all three must be set before any interface method runs.
        /// </summary>
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        [MvxInject]
        public IUserRepository UserRepository { get; set; }

        [MvxInject]
        public IUserService UserService { get; set; }

        async Task IAccountService.AcceptPrivacyStatementAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<AcceptPrivacyStatementResponse>(AcceptPrivacyStatementPostResource);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess();
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        /// <summary>
        /// A failed request is reported as false, so callers cannot tell an unchanged statement
        /// from a server call that did not succeed.
        /// </summary>
        async Task<bool> IAccountService.PrivacyStatementChangedAsync()
        {
            var result = await MobileApiService.ExecuteGetAsync<PrivacyStatementChangedResponse>(PrivacyStatementChangedGetResource);
            if (result.Status == ServiceStatus.Success)
            {
                return result.Data.changed;
            }
            return false;
        }

        async Task IAccountService.RequestUsernameAsync(string email, Func<RequestUsernameResult, Task> onSuccess,
            Func<ServiceStatus, Task> onFailure)
        {
            var request = new RequestUsernameRequest
            {
                email = email
            };

            var result = await MobileApiService.ExecutePostAsync<RequestUsernameResponse>(RequestUsernameResource, request);

            // Only a Success status reaches onSuccess; the username outcome itself is read from
            // the response body and can still be Error.
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess(EnumerableUtils.ToEnumFromDescription(result.Data.requestUsernameResult, RequestUsernameResult.Error));
                return;
            }

            await onFailure(result.Status);
        }

        async Task IAccountService.ResetPasswordAsync(string username, Func<ResetPasswordResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ResetPasswordRequest
            {
                username = username
            };

            var result = await MobileApiService.ExecutePostAsync<ResetPasswordResponse>(ResetPasswordResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess(EnumerableUtils.ToEnumFromDescription(result.Data.resetPasswordResult, ResetPasswordResult.Error));
                return;
            }

            await onFailure(result.Status);
        }


        async Task IAccountService.CreateAccountAsync(AccountActivationType accountActivationType, string email, string password,
            Func<CreateAccountResultType, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new CreateAccountRequest
            {
                accountType = accountActivationType.GetDescriptionFromEnumValue(),
                email = email,
                password = password
            };

            var result = await MobileApiService.ExecutePostAsync<CreateAccountResponse>(CreateAccountResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                var createAccountResult = EnumerableUtils.ToEnumFromDescription(result.Data.createAccountResult, CreateAccountResultType.Created);

                // Credentials are kept only for a Created result, so that ActivateAccountAsync can
                // sign the user in later; any other outcome leaves earlier stored values
                // untouched.
                if (createAccountResult == CreateAccountResultType.Created)
                {
                    LastCreateAccountPassword = password;
                    LastCreateAccountUsername = email;
                }

                await onSuccess(createAccountResult);
                return;
            }

            await onFailure(result.Status);
        }

        async Task IAccountService.ActivateAccountAsync(string activationKey, Func<ActivateAccountResult, Task> onSuccess,
            Func<ServiceStatus, Task> onFailure)
        {
            var request = new ActivateAccountRequest
            {
                activationKey = activationKey
            };

            var result = await MobileApiService.ExecutePostAsync<ActivateAccountResponse>(ActivateAccountResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                var activateResult = new ActivateAccountResult
                {
                    Result = EnumerableUtils.ToEnumFromDescription(result.Data.activateAccountResult, ActivateAccountResultType.Success)
                };

                // Automatic sign-in runs only when activation succeeds and a username from an
                // earlier Created result is still held; otherwise IsLoggedOn keeps its initial
                // value.
                if (activateResult.Result == ActivateAccountResultType.Success && !string.IsNullOrEmpty(this.LastCreateAccountUsername))
                {
                    var loginResult = await this.UserService.RegisterUserAsync(this.LastCreateAccountUsername, this.LastCreateAccountPassword);
                    activateResult.IsLoggedOn = loginResult == ServiceStatus.Success;
                    // The stored credentials are cleared whether or not RegisterUserAsync
                    // succeeded, so a repeated activation does not retry the sign-in.
                    this.LastCreateAccountUsername = null;
                    this.LastCreateAccountPassword = null;
                }

                await onSuccess(activateResult);
                return;
            }

            await onFailure(result.Status);
        }

        async Task IAccountService.ResendActivationAsync(AccountActivationType accountActivationType, string email,
            Func<ResendActivationResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The activation channel is always Email, whatever account type is passed in.
            var request = new ResendActivationRequest
            {
                accountType = accountActivationType.GetDescriptionFromEnumValue(),
                email = email,
                activationType = ActivationType.Email.GetDescriptionFromEnumValue()
            };

            var result = await MobileApiService.ExecutePostAsync<ResendActivationResponse>(ResendActivationResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess(EnumerableUtils.ToEnumFromDescription(result.Data.resendActivationResult, ResendActivationResult.NoAccount));
                return;
            }

            await onFailure(result.Status);
        }

        /// <summary>
        /// Empty input, or no user stored locally, yields WrongCredentials without contacting the
        /// server; otherwise the server's status is returned unchanged.
        /// </summary>
        async Task<ServiceStatus> IAccountService.VerifyAccountAsync(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return ServiceStatus.WrongCredentials;
            }

            var user = await this.UserRepository.GetUserAsync();
            if (user == null)
            {
                return ServiceStatus.WrongCredentials;
            }

            // key carries the username, and the stored user's AccountIdentifier ties the check to
            // that local account.
            var request = new VerifyAccountRequest
            {
                key = username,
                password = password,
                accountIdentifier = user.AccountIdentifier
            };

            var result = await MobileApiService.ExecutePostAsync<VerifyAccountResponse>(VerifyAccountResource, request);
            // The token is stored only on Success with a response body; a Success with null Data
            // is still returned as Success.
            if (result.Status == ServiceStatus.Success && result.Data != null)
            {
                await this.UserRepository.StoreTokenAsync(result.Data.token);
            }

            return result.Status;
        }

        /// <summary>
        /// All four flags are computed independently, then ResultType is chosen by priority:
        /// invalid characters first, then any missing rule, then Valid. For example, Abcdefg1
        /// passes every check and is Valid, while "Ab 1" reports InvalidCharacters because of its
        /// space, even though it is also too short.
        /// </summary>
        PasswordValidationResult IAccountService.ValidatePassword(string password)
        {
            PasswordValidationResult result = new PasswordValidationResult();
            // Null or empty input returns early with every flag left at its default value.
            if (string.IsNullOrEmpty(password))
            {
                result.ResultType = PasswordValidationResultType.InvalidSpecification;
                return result;
            }

            result.HasAtLeastOneUpercaseCharacter =
                Regex.IsMatch(password, PasswordHasAtLeastOneUpercaseCharacterPattern);

            result.HasAtLeastOneLetter =
                Regex.IsMatch(password, PasswordHasAtLeastOneLetterPattern);

            // Eight characters is the minimum length, and no maximum is checked.
            result.HasValidLength = password.Length >= 8;
            result.HasAtLeastOneNumber =
                Regex.IsMatch(password, PasswordHasAtLeastOneNumberPattern);

            if (PasswordContainsInvalidCharacter(password))
            {
                result.ResultType = PasswordValidationResultType.InvalidCharacters;
            }
            else if (!result.HasAtLeastOneLetter
                     || !result.HasAtLeastOneNumber
                     || !result.HasAtLeastOneUpercaseCharacter
                     || !result.HasValidLength)
            {
                result.ResultType = PasswordValidationResultType.InvalidSpecification;
            }
            else
            {
                result.ResultType = PasswordValidationResultType.Valid;
            }

            return result;
        }

        /// <summary>
        /// Compares each password character with every entry in PasswordInvalidCharacters and
        /// returns at the first match, so the work grows with password length times the size of the
        /// set.
        /// </summary>
        private bool PasswordContainsInvalidCharacter(string password)
        {
            foreach (char characterInPassword in password)
            {
                foreach (char invalidCharacter in PasswordInvalidCharacters)
                {
                    if (characterInPassword == invalidCharacter)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
