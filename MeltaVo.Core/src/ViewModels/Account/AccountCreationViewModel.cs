/*
 * Drives an account sign-up screen. It holds the bound email, password, repeated password and
 * terms checkbox, checks them as the user edits, and keeps SubmitButtonEnabled in step with them.
 * The view fires a Start command and a Finish command around each entry field. The Start commands
 * set the editing flags that the Username and Password setters read to decide whether to
 * re-validate on every change, and the Finish commands run the full checks and send analytics
 * events. Submitting calls AccountService.CreateAccountAsync with two callbacks, which hide the
 * loader, log the outcome and then either open the confirmation screen or show an error message.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using Xamarin.Essentials;

namespace MeltaVo.Core.ViewModels.Account
{
    [AllowedUserRole(UserRole.All)]
    public class AccountCreationViewModel : BaseViewModel
    {
        /// <summary>
        /// These parts are joined with dots into analytics event keys. For example, component,
        /// entry field, email, enter and invalid give
        /// "accountcreation.entryfield.email.enter.invalid".
        /// </summary>
        private const string AnalyticsControlTypeEntryField = "entryfield";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeLabel = "label";
        private const string AnalyticsActionTypeEnter = "enter";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalityTypeEmail = "email";
        private const string AnalyticsFunctionalityTypePassword = "password";
        private const string AnalyticsFunctionalityCreateAccount = "createaccount";
        private const string AnalyticsDetailNoMatch = "nomatch";
        private const string AnalyticsDetailInvalid = "invalid";
        private const string AnalyticsFunctionalityNavigateToWeb = "navigatetoweb";
        private const string AnalyticsUserTerms = "userterms";
        private const string AnalyticsPrivacyStatement = "privacystatement";

        //Max email Size
        private const int USERNAME_MAX_CHARACTERS = 65;
        /// <summary>
        /// Set by the Start commands and cleared by the Finish commands. While a flag is true, the
        /// matching setter re-validates on each change.
        /// </summary>
        private bool _editingUsername;
        private bool _editingPassword;

        //Screen keys
        private const string KeyScreenTitle = "account.creation.view.title";
        private const string KeyUsernamePlaceholder = "account.creation.username.placeholder.message";
        private const string KeyInvalidUsername = "account.creation.username.invalid.message";
        private const string KeyPasswordPlaceholder = "account.creation.password.placeholder.message";
        private const string KeyPasswordNotMatch = "account.creation.password.not.matches.message";
        private const string KeyPasswordInvalid = "account.creation.password.invalid.message";
        private const string KeyPasswordInvalidCharacters = "account.creation.password.invalidcharacters.message";
        private const string KeyPasswordValidLength = "account.creation.password.valid.length.message";
        private const string KeyPasswordValidOneNumber = "account.creation.password.valid.onenumber.message";
        private const string KeyPasswordValidOneLetter = "account.creation.password.valid.oneletter.message";
        private const string KeyPasswordValidOneUppercaseChar = "account.creation.password.valid.oneupercasecharacter.message";
        private const string KeyRepeatPasswordPlaceholder = "account.creation.repeatpassword.placeholder.message";
        private const string KeyPasswordRequirements = "account.creation.password.requirements";
        private const string KeyAgreeTermsTitle = "account.creation.agreetext.title.message";
        private const string KeyPrivacyStatementText = "account.creation.agreetext.text.message";
        private const string KeyTermsOfUseText = "account.creation.termsofuse.text.message";
        private const string KeyTermsOfUseUrlTitle = "account.creation.employeeterms.url.title.message";
        private const string KeyPrivacyStatementUrlTitle = "account.creation.privacystatement.url.title.message";
        private const string KeySubmitButton = "account.creation.submit.button.message";

        /// <summary>
        /// Title and body of the popup shown when the create call reports PasswordInvalid.
        /// </summary>
        private const string KeyPopupPasswordInvalidTitle = "account.creation.validation.passwordinvalid.error.title";
        private const string KeyPopupPasswordInvalidBody = "account.creation.validation.passwordinvalid.error.message";

        /// <summary>
        /// Title and body of the popup shown when the create call reports UsernameInUse.
        /// </summary>
        private const string KeyPopupUsernameInUseTitle = "account.creation.validation.usernameinuse.error.title";
        private const string KeyPopupUsernameInUseBody = "account.creation.validation.usernameinuse.error.message";

        /// <summary>
        /// Passes TextType.Default explicitly. The other text properties use the one-argument
        /// Text.Get.
        /// </summary>
        public override string ScreenTitle => Text.Get(KeyScreenTitle, TextType.Default);

        public const string AnalyticsComponentName = "accountcreation";

        private IMvxCommand _submitCommand;
        private IMvxCommand _finishEnterUsernameCommand;
        private IMvxCommand _finishEnterPasswordCommand;
        private IMvxCommand _finishEnterRepeatPasswordCommand;
        private IMvxCommand _startEnterUsernameCommand;
        private IMvxCommand _startEnterPasswordCommand;
        private IMvxCommand _startEnterRepeatPasswordCommand;
        private IMvxAsyncCommand _termsOfUseClickedCommand;
        private IMvxAsyncCommand _privateStatementClickedCommand;
        /// <summary>
        /// Starts empty so the bound label shows nothing until the first error. It is later set
        /// either by the live character check or by finishing the password entry.
        /// </summary>
        private string _invalidPasswordText = string.Empty;
        private string mUsername;
        private string mPassword;
        private string mConfirmPassword;
        private bool mTermsAccepted;
        private bool mSubmitButtonEnabled;
        private bool mHasInvalidUsername;
        private bool mHasPasswordError;
        private bool mHasRepeatPasswordError;
        /// <summary>
        /// Holds the most recent live validation result. It stays null until ValidatePassword runs
        /// while the password field is being edited.
        /// </summary>
        private PasswordValidationResult mPasswordValidationResult;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override void Prepare()
        {
            base.Prepare();
            // Both URLs are read once here and later opened by the two link commands.
            TermsOfUseUrl = EnvironmentService.EmployeeTermsUrl;
            PrivacyStatementUrl = EnvironmentService.PrivacyStatementUrl;
        }


        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public IMvxCommand SubmitCommand => _submitCommand ??= new MvxAsyncCommand(ExecuteSubmitCommand);
        public IMvxCommand StartEnterUsernameCommand => _startEnterUsernameCommand ??= new MvxCommand(ExecuteStartEnterUsernameCommand);
        public IMvxCommand StartEnterPasswordCommand => _startEnterPasswordCommand ??= new MvxCommand(ExecuteStartEnterPasswordCommand);
        public IMvxCommand StartEnterRepeatPasswordCommand => _startEnterRepeatPasswordCommand ??= new MvxCommand(ExecuteStartEnterRepeatPasswordCommand);
        public IMvxCommand FinishEnterUsernameCommand => _finishEnterUsernameCommand ??= new MvxCommand(ExecuteFinishEnterUsernameCommand);
        public IMvxCommand FinishEnterPasswordCommand => _finishEnterPasswordCommand ??= new MvxCommand(ExecuteFinishEnterPasswordCommand);
        public IMvxCommand FinishEnterRepeatPasswordCommand => _finishEnterRepeatPasswordCommand ??= new MvxCommand(ExecuteFinishEnterRepeatPasswordCommand);
        public IMvxAsyncCommand ExecuteTermsOfUseClickedCommand => _termsOfUseClickedCommand ??= new MvxAsyncCommand(TermsOfUseClicked);
        public IMvxAsyncCommand ExecutePrivacyStatementClickedCommand => _privateStatementClickedCommand ??= new MvxAsyncCommand(PrivacyStatementClicked);

        public string TermsOfUseUrl { get; private set; }
        public string PrivacyStatementUrl { get; private set; }

        /// <summary>
        /// Exposes the 65-character limit for the view to apply. The Username setter does not read
        /// it.
        /// </summary>
        public int UsernameMaxCharacters => USERNAME_MAX_CHARACTERS;
        public string Username
        {
            get => mUsername;
            set
            {
                mUsername = value;
                RaisePropertyChanged(() => Username);
                // Every input setter recomputes the button state, so the button reflects the
                // latest values after each change.
                UpdateSubmitButtonState();
                // Re-checks only while the field is being edited and is already flagged. An
                // existing error therefore clears as soon as the text becomes a valid email, but
                // no new error appears while typing. New errors come only from finishing the
                // entry.
                if (_editingUsername && HasUsernameError)
                {
                    ValidateEmail();
                }
            }
        }

        public string Password
        {
            get => mPassword;
            set
            {
                mPassword = value;
                RaisePropertyChanged(() => Password);
                UpdateSubmitButtonState();
                // Validated on each change while editing. The live check only flags invalid
                // characters; other rule failures are reported when the entry is finished.
                if (_editingPassword)
                {
                    ValidatePassword();
                }
            }
        }

        public string ConfirmPassword
        {
            get => mConfirmPassword;
            set
            {
                mConfirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
                // The match is not checked here. A mismatch is evaluated when either password
                // entry finishes.
                UpdateSubmitButtonState();
            }
        }

        public bool TermsAccepted
        {
            get => mTermsAccepted;
            set
            {
                mTermsAccepted = value;
                RaisePropertyChanged(() => TermsAccepted);
                UpdateSubmitButtonState();
            }
        }

        /// <summary>
        /// Written only by UpdateSubmitButtonState in this class.
        /// </summary>
        public bool SubmitButtonEnabled
        {
            get => mSubmitButtonEnabled;
            set
            {
                mSubmitButtonEnabled = value;
                RaisePropertyChanged(() => SubmitButtonEnabled);
            }
        }

        public bool HasUsernameError
        {
            get => mHasInvalidUsername;
            set
            {
                mHasInvalidUsername = value;
                RaisePropertyChanged(() => HasUsernameError);
            }
        }

        public bool HasPasswordError
        {
            get => mHasPasswordError;
            set
            {
                mHasPasswordError = value;
                RaisePropertyChanged(() => HasPasswordError);
            }
        }

        public bool HasRepeatPasswordError
        {
            get => mHasRepeatPasswordError;
            set
            {
                mHasRepeatPasswordError = value;
                RaisePropertyChanged(() => HasRepeatPasswordError);
            }
        }

        public PasswordValidationResult LastPasswordValidationResult
        {
            get => mPasswordValidationResult;
            set
            {
                mPasswordValidationResult = value;
                RaisePropertyChanged(() => LastPasswordValidationResult);
            }
        }

        public string InvalidPasswordText
        {
            get => _invalidPasswordText;
            set
            {
                _invalidPasswordText = value;
                RaisePropertyChanged(() => InvalidPasswordText);
            }
        }


        #region Texts

        public string UsernamePlaceholder => Text.Get(KeyUsernamePlaceholder);
        public string InvalidUsernameText => Text.Get(KeyInvalidUsername);
        public string PasswordPlaceholder => Text.Get(KeyPasswordPlaceholder);
        public string PasswordNotMatchText => Text.Get(KeyPasswordNotMatch);
        public string PasswordValidLengthText => Text.Get(KeyPasswordValidLength);
        public string PasswordValidOneNumberText => Text.Get(KeyPasswordValidOneNumber);
        public string PasswordValidOneLetterText => Text.Get(KeyPasswordValidOneLetter);
        public string PasswordValidOneUpercaseCharacterText => Text.Get(KeyPasswordValidOneUppercaseChar);
        public string RepeatPasswordPlaceholder => Text.Get(KeyRepeatPasswordPlaceholder);
        public string PasswordRequirementsText => Text.Get(KeyPasswordRequirements);
        public string AgreeTermsTitle => Text.Get(KeyAgreeTermsTitle);
        public string PrivacyStatementText => Text.Get(KeyPrivacyStatementText);
        public string PrivacyStatementUrlTitle => Text.Get(KeyPrivacyStatementUrlTitle);
        public string TermsOfUseText => Text.Get(KeyTermsOfUseText);
        public string TermsOfUseUrlTitle => Text.Get(KeyTermsOfUseUrlTitle);
        public string SubmitButtonText => Text.Get(KeySubmitButton);

        #endregion

        private void ExecuteStartEnterUsernameCommand()
        {
            _editingUsername = true;
        }

        private void ExecuteStartEnterPasswordCommand()
        {
            _editingPassword = true;
            // Hides the previous error while the user retypes. The live check may set it again on
            // the next change.
            HasPasswordError = false;
        }

        private void ExecuteStartEnterRepeatPasswordCommand()
        {
        }

        private void ExecuteFinishEnterUsernameCommand()
        {
            _editingUsername = false;
            // ValidateEmail treats an empty username as no error, so leaving the field blank shows
            // nothing. The button still stays disabled through HasValidUsername.
            ValidateEmail();
            if (HasUsernameError)
            {
                var key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeEntryField,
                    AnalyticsFunctionalityTypeEmail, AnalyticsActionTypeEnter, AnalyticsDetailInvalid);

                AnalyticsService.Send(key);
            }
        }

        private void ExecuteFinishEnterPasswordCommand()
        {
            _editingPassword = false;

            // Flags any result other than Valid for a non-empty password. A null result, when no
            // live validation ran, also counts as invalid, because null?.ResultType is null and so
            // differs from Valid.
            if (!string.IsNullOrEmpty(Password) && LastPasswordValidationResult?.ResultType != PasswordValidationResultType.Valid)
            {
                InvalidPasswordText = Text.Get(KeyPasswordInvalid, TextType.Default);
                HasPasswordError = true;
            }
            else
            {
                HasPasswordError = false;
            }

            // Re-checks the repeat field here, so changing the first password after the second
            // also updates the mismatch flag.
            ValidateRepeatPassword();

            if (HasPasswordError)
            {
                var key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeEntryField,
                    AnalyticsFunctionalityTypePassword, AnalyticsActionTypeEnter, AnalyticsDetailInvalid);

                AnalyticsService.Send(key);
            }
        }

        private void ExecuteFinishEnterRepeatPasswordCommand()
        {
            // An empty repeat field produces no mismatch error, so tabbing past it without input
            // is not logged.
            ValidateRepeatPassword();

            if (HasRepeatPasswordError)
            {
                var key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeEntryField,
                    AnalyticsFunctionalityTypePassword, AnalyticsActionTypeEnter, AnalyticsDetailNoMatch);

                AnalyticsService.Send(key);
            }
        }

        private void ValidateEmail()
        {
            // An empty or null username gives false. Otherwise the result is the negation of
            // ValidationUtils.IsValidEmail.
            HasUsernameError = !string.IsNullOrEmpty(Username) && !ValidationUtils.IsValidEmail(Username);
        }

        private void ValidatePassword()
        {
            LastPasswordValidationResult = ValidatePassword(Password);
            // Only InvalidCharacters raises an error during typing. Every other result clears the
            // flag until the entry is finished.
            if (LastPasswordValidationResult.ResultType == PasswordValidationResultType.InvalidCharacters)
            {
                InvalidPasswordText = Text.Get(KeyPasswordInvalidCharacters, TextType.Default);
                HasPasswordError = true;
            }
            else
            {
                HasPasswordError = false;
            }
        }

        private void ValidateRepeatPassword()
        {
            //Controlling Empty state not to show wrong input error icon at repeat password entry
            if (string.IsNullOrEmpty(ConfirmPassword))
            {
                HasRepeatPasswordError = false;
            }
            else
            {
                // string.Equals(string) is ordinal and case-sensitive, so "Abc1" and "abc1" count
                // as a mismatch.
                HasRepeatPasswordError = !ConfirmPassword.Equals(Password);
            }
        }

        private void UpdateSubmitButtonState()
        {
            // All three must hold. For example, a valid email with matching, valid passwords but
            // unchecked terms leaves the button disabled.
            SubmitButtonEnabled = HasValidUsername() &&
                                  HasValidPassword() &&
                                  TermsAccepted;
        }

        private bool HasValidUsername()
        {
            // Unlike ValidateEmail, an empty username counts as invalid here.
            return !string.IsNullOrEmpty(Username) && ValidationUtils.IsValidEmail(Username);
        }

        private bool HasValidPassword()
        {
            // Calls the service validation again instead of reading LastPasswordValidationResult,
            // so the check holds even when Password was set without the Start command. The empty
            // check runs first, so Equals is never called on a null Password.
            return !string.IsNullOrEmpty(Password)
                   && Password.Equals(ConfirmPassword)
                   && ValidatePassword(Password).ResultType == PasswordValidationResultType.Valid;
        }

        private async Task ExecuteSubmitCommand()
        {
            // The loader shown here is hidden at the start of each callback.
            LoadingManager.ShowOverlayLoader();
            // The outcome arrives through the two callbacks rather than as a return value.
            await AccountService.CreateAccountAsync(AccountActivationType.General, Username, Password, CreateAccountSuccess, CreateAccountFailure);
        }

        private async Task CreateAccountSuccess(CreateAccountResultType result)
        {
            LoadingManager.HideOverlayLoader();

            // The event is logged for every result before the result is acted on.
            SendCreateAccountAnalyticsEvent(result);

            // Result values not covered by these three cases get only the hidden loader and the
            // analytics event.
            switch (result)
            {
                case CreateAccountResultType.Created:
                    // Closes this screen first, then opens the confirmation screen. Username is
                    // still read from this instance after Close returns.
                    await MvxNavigationService.Close(this);
                    var accountNavigationInfo = new AccountNavigationInfo(Username, AccountActivationState.AccountCreationConfirmation);
                    // The navigation parameter is a string, so the info object is serialized to
                    // JSON. If the converter cannot be resolved, null is passed on.
                    var navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>()?.SerializeObject(accountNavigationInfo);
                    await MvxNavigationService.Navigate<AccountCreationConfirmViewModel, string>(navigationObject);
                    break;
                case CreateAccountResultType.PasswordInvalid:
                    AppInteraction.ShowMessage(
                        Text.Get(KeyPopupPasswordInvalidTitle),
                        Text.Get(KeyPopupPasswordInvalidBody));
                    break;
                case CreateAccountResultType.UsernameInUse:
                    AppInteraction.ShowMessage(
                        Text.Get(KeyPopupUsernameInUseTitle),
                        Text.Get(KeyPopupUsernameInUseBody));
                    break;
            }
        }

        private async Task CreateAccountFailure(ServiceStatus result)
        {
            LoadingManager.HideOverlayLoader();
            SendCreateAccountAnalyticsEvent(result);
            // Error display is handed to HandleErrorServiceResponse with the same status.
            await HandleErrorServiceResponse(result);
        }

        private void SendCreateAccountAnalyticsEvent(object error)
        {
            // Only CreateAccountResultType and ServiceStatus values are logged; any other argument
            // sends nothing. The label is error.ToString(), which for an enum value is its member
            // name, such as "UsernameInUse".
            if (error is CreateAccountResultType || error is ServiceStatus)
            {
                // Gives "accountcreation.button.createaccount.click", with the outcome carried in
                // the label override.
                string key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityCreateAccount, AnalyticsActionTypeClick);
                AnalyticsService.Send(key, new AnalyticsOverrideDictionary
                {
                    { "override.label", error.ToString() },
                });
            }
        }

        private PasswordValidationResult ValidatePassword(string password)
        {
            // Shared by the live check during typing and by HasValidPassword, so both apply the
            // same rules from AccountService.
            return AccountService.ValidatePassword(password);
        }

        private async Task TermsOfUseClicked()
        {
            // Gives "accountcreation.label.navigatetoweb.click.userterms".
            var analyticsKey = string.Join(".",
                AnalyticsComponentName, AnalyticsControlTypeLabel, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsUserTerms);
            AnalyticsService.Send(analyticsKey);
            // The analytics event is sent before the browser opens, so it is recorded even if
            // opening fails.
            await Browser.OpenAsync(TermsOfUseUrl);
        }

        private async Task PrivacyStatementClicked()
        {
            // Same flow as the terms link, with the key ending in "privacystatement" and opening
            // PrivacyStatementUrl.
            var analyticsKey = string.Join(".",
                AnalyticsComponentName, AnalyticsControlTypeLabel, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsPrivacyStatement);
            AnalyticsService.Send(analyticsKey);
            await Browser.OpenAsync(PrivacyStatementUrl);
        }
    }
}
