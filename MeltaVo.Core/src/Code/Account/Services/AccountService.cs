/*
 * Wraps the account endpoints of the mobile API. Each operation builds a request object and posts
 * it through the mobile API service. A non-Success transport status goes to onFailure; on Success
 * the response's description string is turned into an enum or result object and passed to
 * onSuccess. Create and activate are coupled: a successful create keeps the email and password in
 * memory, and a later successful activation uses them to register and log the user on.
 * Privacy-statement state lives in static fields, so every instance shares it until
 * ResetSessionData clears it or an accept changes it.
 */
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Account;
using MeltaVo.Core.Services.Rest.Responses.Account;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Account.Services
{
    public class AccountService : IAccountService
    {
        #region Properties

        private const string _urlVerifyAccount = "account/verifyUser";
        private const string _urlResetPassword = "account/resetPassword";
        private const string _urlPasswordRequirements = "account/passwordRequirements";
        private const string _urlRequestUsername = "account/requestUsername";
        private const string _urlCreateAccount = "account/create";
        private const string _urlActivateAccount = "account/activate";
        private const string _urlResendActivation = "account/activate/resend";
        private const string _urlMayDeleteAccount = "account/mayDelete";
        private const string _urlDeleteAccount = "account/delete";
        private const string _urlPrivacyStatementChanged = "account/privacyStatement/changed";
        private const string _urlPrivacyStatementAccept = "account/privacyStatement/accept";
        /// <summary>
        /// Static, so all instances share the once-per-session check. It becomes true only after a
        /// successful GET or accept, which stops PrivacyStatementChangedAsync from querying again.
        /// </summary>
        private static bool _checkedForPrivacyStatementChanges;
        /// <summary>
        /// Whenever the checked flag is false this is false too, because every path that clears one
        /// also clears the other.
        /// </summary>
        private static bool _privacyStatementChanged;
        private readonly IMobileApiService _mobileApiService;
        private readonly IUserRepository _userRepository;
        private readonly IUserService _userService;
        private readonly ILanguageService _languageService;

        /// <summary>
        /// Set by CreateAccountAsync only when the server reports Created, with the email used as
        /// the username. ActivateAccountAsync clears it after its logon attempt, and a non-empty
        /// value is what enables that automatic logon.
        /// </summary>
        public string LastCreateAccountUsername { get; set; }

        /// <summary>
        /// Keeps the plain password in memory between create and activate; ActivateAccountAsync
        /// passes it to RegisterUserAsync and then nulls it.
        /// </summary>
        public string LastCreateAccountPassword { get; set; }

        #endregion

        #region Constructors

        public AccountService(IMobileApiService mobileApiService,
            IUserRepository userRepository,
            IUserService userService,
            ILanguageService languageService)
        {
            _mobileApiService = mobileApiService;
            _userRepository = userRepository;
            _userService = userService;
            _languageService = languageService;
        }

        #endregion

        #region Implementation of IAccountService

        async Task IAccountService.AcceptPrivacyStatementAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // Posts with no body. On success the statement counts as accepted and checked, so
            // PrivacyStatementChangedAsync returns false without another request until
            // ResetSessionData runs.
            var result = await _mobileApiService.ExecutePostAsync<AcceptPrivacyStatementResponse>(_urlPrivacyStatementAccept, null);
            if (result.Status == ServiceStatus.Success)
            {
                _privacyStatementChanged = false;
                _checkedForPrivacyStatementChanges = true;

                await onSuccess();
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task<bool> IAccountService.PrivacyStatementChangedAsync()
        {
            // Queries the server only once per session and only for a fully registered user. If
            // the GET fails, the checked flag stays false, this call returns false, and the next
            // call retries.
            if (_checkedForPrivacyStatementChanges == false && _userService.HasFullyRegisteredUser())
            {
                await SetPrivacyStatementChangedAsync();
            }

            return _privacyStatementChanged;
        }

        /// <summary>
        /// Also called by DeleteAccountAsync after a deletion; clearing the checked flag makes the
        /// next PrivacyStatementChangedAsync query the server again.
        /// </summary>
        public void ResetSessionData()
        {
            _privacyStatementChanged = false;
            _checkedForPrivacyStatementChanges = false;
        }

        async Task IAccountService.RequestUsernameAsync(string email, Func<RequestUsernameResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new RequestUsernameRequest { email = email };
            var result = await _mobileApiService.ExecutePostAsync<RequestUsernameResponse>(_urlRequestUsername, request);
            if (result.Status == ServiceStatus.Success)
            {
                // The outcome arrives as a description string and is converted to
                // RequestUsernameResult by ToEnumFromDescription, passing Error as its second
                // argument.
                await onSuccess(result.Data.requestUsernameResult.ToEnumFromDescription(RequestUsernameResult.Error));
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IAccountService.GetPasswordRequirementsAsync(Func<List<PasswordRequirement>, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The request carries the account language derived by GetLanguageTypeAsync, sent as
            // its description string.
            var request = new PasswordRequirementsRequest
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<PasswordRequirementsResponse>(_urlPasswordRequirements, request);
            if (result.Status == ServiceStatus.Success)
            {
                // AccountMapper converts the raw requirement list into PasswordRequirement models
                // before onSuccess sees it.
                await onSuccess(AccountMapper.CreatePasswordRequirements(result.Data.requirements));
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IAccountService.ActivateAccountAsync(string activationKey, Func<ActivateAccountResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ActivateAccountRequest { activationKey = activationKey };
            var result = await _mobileApiService.ExecutePostAsync<ActivateAccountResponse>(_urlActivateAccount, request);
            if (result.Status == ServiceStatus.Success)
            {
                var activateResult = new ActivateAccountResult
                {
                    Result = result.Data.activateAccountResult.ToEnumFromDescription(ActivateAccountResultType.Success)
                };
                // Auto-logon runs only when the activation result is Success and
                // CreateAccountAsync has stored credentials. For example, a Created result
                // followed by an activation Success calls RegisterUserAsync with that email and
                // password, and IsLoggedOn records whether it returned Success.
                if (activateResult.Result == ActivateAccountResultType.Success && !string.IsNullOrEmpty(LastCreateAccountUsername))
                {
                    var loginResult = await _userService.RegisterUserAsync(LastCreateAccountUsername, LastCreateAccountPassword);
                    activateResult.IsLoggedOn = loginResult == ServiceStatus.Success;
                    // Credentials are cleared whether or not the logon succeeded, so a repeated
                    // activation never retries the logon.
                    LastCreateAccountUsername = null;
                    LastCreateAccountPassword = null;
                }

                // onSuccess receives every server outcome, including non-Success activation
                // results, with IsLoggedOn left unset when no logon was attempted.
                await onSuccess(activateResult);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IAccountService.ResendActivationAsync(AccountActivationType accountActivationType, string email, Func<ResendActivationResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The account type is sent as its description string, and the activation type is
            // always Email.
            var request = new ResendActivationRequest
            {
                accountType = accountActivationType.GetDescriptionFromEnumValue(),
                email = email,
                activationType = ActivationType.Email.GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<ResendActivationResponse>(_urlResendActivation, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess(result.Data.resendActivationResult.ToEnumFromDescription(ResendActivationResult.NoAccount));
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task<ServiceStatus> IAccountService.VerifyAccountAsync(string username, string password)
        {
            // Empty credentials, or no stored user, return WrongCredentials without any network
            // call.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return ServiceStatus.WrongCredentials;
            }

            var user = await _userRepository.GetUserAsync();

            if (user == null)
            {
                return ServiceStatus.WrongCredentials;
            }

            // The username is sent as key, together with the account identifier of the locally
            // stored user.
            var request = new VerifyAccountRequest
            {
                key = username,
                password = password,
                accountIdentifier = user.AccountIdentifier
            };

            var result = await _mobileApiService.ExecutePostAsync<VerifyAccountResponse>(_urlVerifyAccount, request);

            // The token is stored and the last-verified time updated only on Success with a
            // response body. In every case the transport status is returned to the caller.
            if (result.Status == ServiceStatus.Success && result.Data != null)
            {
                await _userRepository.StoreTokenAsync(result.Data.token);
                _userService.UpdateLastVerifiedTime();
            }

            return result.Status;
        }

        async Task IAccountService.ResetPasswordAsync(string username, Func<ResetPasswordResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ResetPasswordRequest { username = username };

            var result = await _mobileApiService.ExecutePostAsync<ResetPasswordResponse>( _urlResetPassword, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Converted with Error as the second argument; onFailure receives only non-Success
                // transport statuses.
                await onSuccess(result.Data.resetPasswordResult.ToEnumFromDescription(ResetPasswordResult.Error));
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IAccountService.CreateAccountAsync(AccountActivationType accountActivationType, string email, string password, Func<CreateAccountResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new CreateAccountRequest
            {
                accountType = accountActivationType.GetDescriptionFromEnumValue(),
                email = email,
                password = password,
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<CreateAccountResponse>(_urlCreateAccount, request);
            if (result.Status == ServiceStatus.Success)
            {
                // Only Created stores the credentials for ActivateAccountAsync. Any other result
                // type leaves previously stored values in place.
                var createAccountResult = result.Data.createAccountResult.ToEnumFromDescription(CreateAccountResultType.Created);
                if (createAccountResult == CreateAccountResultType.Created)
                {
                    LastCreateAccountPassword = password;
                    LastCreateAccountUsername = email;
                }

                // The server's error message is passed through alongside the result type, whatever
                // that type is.
                await onSuccess(new CreateAccountResult
                {
                    ResultType = createAccountResult,
                    ErrorMessage = result?.Data?.createAccountErrorMessage
                });
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IAccountService.MayDeleteAccountAsync(Func<MayDeleteAccountResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The request carries the current account language; the response's body text and
            // mayDelete flag are copied unchanged into the result.
            var request = new MayDeleteAccountRequest
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<MayDeleteAccountResponse>(_urlMayDeleteAccount, request);
            if (result.Status == ServiceStatus.Success)
            {
                var mayDeleteAccountResult = new MayDeleteAccountResult
                {
                    BodyText = result.Data.bodyText,
                    MayDelete = result.Data.mayDelete
                };

                await onSuccess(mayDeleteAccountResult);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IAccountService.DeleteAccountAsync(string password, Func<DeleteAccountResultType, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new DeleteAccountRequest
            {
                password = password,
            };

            var result = await _mobileApiService.ExecutePostAsync<DeleteAccountResponse>(_urlDeleteAccount, request);
            if (result.Status == ServiceStatus.Success)
            {
                // On Deleted, the shared privacy-statement state is cleared before
                // LogoutAsync(true). onSuccess then receives the result type for every outcome,
                // not just Deleted.
                var resultType = result.Data.deleteAccountResult.ToEnumFromDescription(DeleteAccountResultType.PasswordInvalid);
                if (resultType == DeleteAccountResultType.Deleted)
                {
                    ResetSessionData();
                    await _userService.LogoutAsync(true);
                }

                await onSuccess(resultType);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps the app language to the account language enum. Any language other than Dutch,
        /// English or Polish falls back to Dutch.
        /// </summary>
        private async Task<AccountLanguageType> GetLanguageTypeAsync()
        {
            var language = await _languageService.CurrentLanguageAsync();
            switch (language)
            {
                case LanguageType.Dutch:
                    return AccountLanguageType.Dutch;

                case LanguageType.English:
                    return AccountLanguageType.English;

                case LanguageType.Polish:
                    return AccountLanguageType.Polish;

                default:
                    return AccountLanguageType.Dutch;
            }
        }

        /// <summary>
        /// Only a successful GET updates both flags. A failed one leaves them as they were, so the
        /// check is retried on the next PrivacyStatementChangedAsync call.
        /// </summary>
        private async Task SetPrivacyStatementChangedAsync()
        {
            var result = await _mobileApiService.ExecuteGetAsync<PrivacyStatementChangedResponse>(_urlPrivacyStatementChanged, null);
            if (result.Status == ServiceStatus.Success)
            {
                _privacyStatementChanged = result.Data.changed;
                _checkedForPrivacyStatementChanges = true;
            }
        }

        #endregion
    }
}
