/*
 * Backs the account-creation form. It holds the e-mail, password and repeat-password fields with
 * their validation states and a terms-of-use flag, and enables the create button only when every
 * check passes. On initialization it loads password requirements from the account service into two
 * parallel lists: the regex rules, and the checklist items shown to the user, which stay aligned
 * by index. Typing in a field clears its error look, a field going Pending is validated, and the
 * relevant setters end by recomputing the button state. Pressing the button rechecks the password
 * match and the e-mail, then runs account creation as a notify task whose callbacks mark fields in
 * error, navigate on, or pass failures to the error-handling service.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.InputFields;
using MileFen.Core.Resources.Styles.Selectors;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.Code.Account.CreateAccount
{

    [NeverSecured]
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class CreateAccountFormViewModel : BaseViewModel
    {

        /// <summary>
        /// Regex rules from the last successful requirements load; index i lines up with
        /// PasswordCriteria[i], because both are filled from the same list in the same order.
        /// </summary>
        private readonly List<PasswordRequirement> _passwordRequirements = new List<PasswordRequirement>();

        /// <summary>
        /// Items bound to the checklist under the password field; each starts Neutral and turns
        /// Confirmed while the password matches the rule at the same index.
        /// </summary>
        public MvxObservableCollection<CriteriaItem> PasswordCriteria { get; set; } = new MvxObservableCollection<CriteriaItem>();


        private readonly IAccountService _accountService;
        private readonly IEnvironmentService _environmentService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Screen name returned by GetAnalyticsComponentName and passed as the source tag on every
        /// general-error toast here.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.CreateAccountForm;

        private string _emailAddress = string.Empty;
        private string _emailAddressImageResource = string.Empty;
        private InputFieldContentState _emailAddressInputFieldContentState = InputFieldContentState.Regular;
        private InputFieldInteractionState _emailAddressInputFieldInteractionState;
        private string _emailAddressInputFieldFeedbackTextErrorText;
        /// <summary>
        /// Expression-bodied, so the localized text is looked up again on every read rather than
        /// cached; the same holds for the other error texts.
        /// </summary>
        private string _invalidEmailAddressErrorText =>
            TextService.Format(Messages.Messages.createaccount_form_emailinvalid_label, TextType.Label);

        private string _password = string.Empty;
        private string _passwordImageResource = "basic_eye";
        private bool _passwordIsSecure = true;
        private InputFieldContentState _passwordInputFieldContentState = InputFieldContentState.Regular;
        private InputFieldInteractionState _passwordInputFieldInteractionState;
        private string _passwordInputFieldFeedbackTextErrorText;
        private string _invalidPasswordErrorText =>
            TextService.Format(Messages.Messages.createaccount_form_passwordinvalid_label, TextType.Label);

        private string _repeatPassword = string.Empty;
        private string _repeatPasswordImageResource = "basic_eye";
        private bool _repeatPasswordIsSecure = true;
        private InputFieldContentState _repeatPasswordInputFieldContentState = InputFieldContentState.Regular;
        private InputFieldInteractionState _repeatPasswordInputFieldInteractionState;
        private string _repeatPasswordInputFieldFeedbackTextErrorText;
        private string _passwordsDoNotMatchErrorText =>
            TextService.Format(Messages.Messages.createaccount_form_passwordsdontmatch_label, TextType.Label);

        /// <summary>
        /// Starts true so the button stays disabled until a full input check passes.
        /// </summary>
        private bool _createAccountButtonDisabled = true;

        private bool _termsOfUseAccepted;

        /// <summary>
        /// Holds the running creation request started by the button; setting it raises change
        /// notification so the view can bind to the task's state.
        /// </summary>
        private MvxNotifyTask _createAccountNotifyTask;
        public MvxNotifyTask CreateAccountNotifyTask
        {
            get => _createAccountNotifyTask;
            private set => SetProperty(ref _createAccountNotifyTask, value);
        }

        public string ScreenTitle =>
            TextService.Format(Messages.Messages.createaccount_form_screen_title, TextType.Title);

        public string EmailAddressTitle =>
            TextService.Format(Messages.Messages.createaccount_form_email_title, TextType.Title);
        public string EmailAddressHintText =>
            TextService.Format(Messages.Messages.createaccount_form_email_hint, TextType.Title);

        public string PasswordTitle =>
            TextService.Format(Messages.Messages.createaccount_form_password_title, TextType.Title);
        public string RepeatPasswordTitle =>
            TextService.Format(Messages.Messages.createaccount_form_repeatpassword_title, TextType.Title);

        public string TermsOfUseBody =>
            TextService.Format(Messages.Messages.createaccount_form_termsofuse_body, TextType.Body);
        public string TermsOfUseClickableText =>
            TextService.Format(Messages.Messages.createaccount_form_termsofuse_clickable, TextType.Default);

        public string PrivacyStatementBody =>
            TextService.Format(Messages.Messages.createaccount_form_privacystatement_body, TextType.Body);
        public string PrivacyStatementClickableText =>
            TextService.Format(Messages.Messages.createaccount_form_privacystatement_clickable, TextType.Default);

        public string CreateAccountButtonText =>
            TextService.Format(Messages.Messages.createaccount_form_button, TextType.Action);

        public bool OpcoOverrideIsAternative => (bool)new OpcoOverrideBool(false, true, false);

        public Color TermsOfUseImageButtonCheckedTintColor => SelectorStyles.CheckBoxSelectorStyle.ColorChecked;
        public Color TermsOfUseImageButtonUncheckedTintColor => SelectorStyles.CheckBoxSelectorStyle.ColorUnChecked;
        public string TermsOfUseImageButtonCheckedImageResource => "checkbox_selected";
        public string TermsOfUseImageButtonUncheckedImageResource => "checkbox_idle";


        /// <summary>
        /// Hooks the view sets so the view model can bring a field with an error into view; each is
        /// invoked with ?. so an unset hook is skipped, and the returned task is not awaited.
        /// </summary>
        public System.Func<System.Threading.Tasks.Task> ScrollToEmailAddressInputFieldToSeeError { get; set; }

        public System.Func<System.Threading.Tasks.Task> ScrollToPasswordInputFieldToSeeError { get; set; }

        public System.Func<System.Threading.Tasks.Task> ScrollToRepeatPasswordInputFieldToSeeError { get; set; }


        /// <summary>
        /// Each read builds a new command instance around the handler.
        /// </summary>
        public IMvxAsyncCommand TermsOfUseLinkCommand =>
            new MvxAsyncCommand(ExecuteTermsOfUseLinkClickedCommandAsync);
        public IMvxAsyncCommand PrivacyStatementLinkCommand =>
            new MvxAsyncCommand(ExecutePrivacyStatementLinkClickedCommandAsync);
        public IMvxAsyncCommand CreateAccountButtonCommand =>
            new MvxAsyncCommand(ExecuteCreateAccountButtomCommandAsync);
        /// <summary>
        /// Wraps synchronous toggles; each tap flips the matching IsSecure flag, whose setter swaps
        /// the eye icon.
        /// </summary>
        public IMvxAsyncCommand PasswordToggleSecureContentCommand =>
            MvxUtils.CreateAsyncCommand(TogglePasswordSecureContent);

        public IMvxAsyncCommand RepeatPasswordToggleSecureContentCommand =>
            MvxUtils.CreateAsyncCommand(ToggleRepeatPasswordSecureContent);


        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
                // Only the button state is refreshed on each change; the format is checked when
                // the field goes Pending or when the button is pressed.
                VerifyInputAndUpdateButtonDisabledState();
            }
        }

        public string EmailAddressImageResource
        {
            get => _emailAddressImageResource;
            set
            {
                _emailAddressImageResource = value;
                RaisePropertyChanged(() => EmailAddressImageResource);
            }
        }

        public InputFieldInteractionState EmailAddressInputFieldInteractionState
        {
            get => _emailAddressInputFieldInteractionState;
            set
            {
                _emailAddressInputFieldInteractionState = value;
                // Typing clears the warning icon and the error look at once; Pending re-validates
                // the text; the button state is refreshed in either case.
                if (_emailAddressInputFieldInteractionState == InputFieldInteractionState.Typing)
                {
                    EmailAddressImageResource = string.Empty;
                    EmailAddressInputFieldContentState = InputFieldContentState.Regular;
                }
                else if (_emailAddressInputFieldInteractionState == InputFieldInteractionState.Pending)
                {
                    ValidateEmailAddressIfNotEmpty();
                }
                VerifyInputAndUpdateButtonDisabledState();
                RaisePropertyChanged(() => EmailAddressInputFieldInteractionState);
            }
        }

        public InputFieldContentState EmailAddressInputFieldContentState
        {
            get => _emailAddressInputFieldContentState;
            set
            {
                _emailAddressInputFieldContentState = value;
                // Keeps the warning icon in step with the state: Error shows basic_warning, any
                // other state shows none.
                EmailAddressImageResource = _emailAddressInputFieldContentState is InputFieldContentState.Error ? "basic_warning" : string.Empty;
                RaisePropertyChanged(() => EmailAddressInputFieldContentState);
            }
        }

        public string EmailAddressInputFieldFeedbackTextErrorText
        {
            get => _emailAddressInputFieldFeedbackTextErrorText;
            set
            {
                _emailAddressInputFieldFeedbackTextErrorText = value;
                RaisePropertyChanged(() => EmailAddressInputFieldFeedbackTextErrorText);
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                // Re-scores the checklist on every change before the button check, because the
                // button check reads the criteria states this call updates.
                ValidatePassword();
                VerifyInputAndUpdateButtonDisabledState();
                RaisePropertyChanged(() => Password);
            }
        }

        public string PasswordImageResource
        {
            get => _passwordImageResource;
            set
            {
                _passwordImageResource = value;
                RaisePropertyChanged(() => PasswordImageResource);
            }
        }

        public bool PasswordIsSecure
        {
            get => _passwordIsSecure;
            set
            {
                _passwordIsSecure = value;
                // Secure text shows the open-eye icon and plain text the struck-through one; the
                // initial field values match the secure default.
                PasswordImageResource = _passwordIsSecure ? "basic_eye" : "basic_eye_strikethrough";
                RaisePropertyChanged(() => PasswordIsSecure);
            }
        }


        public InputFieldInteractionState PasswordInputFieldInteractionState
        {
            get => _passwordInputFieldInteractionState;
            set
            {
                _passwordInputFieldInteractionState = value;
                if (_passwordInputFieldInteractionState == InputFieldInteractionState.Typing)
                {
                    // Typing clears the error look but leaves the feedback text as it was.
                    PasswordContentFieldContentState = InputFieldContentState.Regular;
                }
                else if (_passwordInputFieldInteractionState == InputFieldInteractionState.Pending)
                {
                    // Requirements are checked first, then the match with the repeated password;
                    // the match check is skipped unless both fields are filled and every
                    // requirement is met.
                    ValidatePasswordIfNotEmpty();
                    ValidateIfPasswordsMatchIfBothAreNotEmpty();
                }
                VerifyInputAndUpdateButtonDisabledState();
                RaisePropertyChanged(() => PasswordInputFieldInteractionState);
            }
        }

        public InputFieldContentState PasswordContentFieldContentState
        {
            get => _passwordInputFieldContentState;
            set
            {
                _passwordInputFieldContentState = value;
                RaisePropertyChanged(() => PasswordContentFieldContentState);
            }
        }
        public string PasswordInputFieldFeedbackTextErrorText
        {
            get => _passwordInputFieldFeedbackTextErrorText;
            set
            {
                _passwordInputFieldFeedbackTextErrorText = value;
                RaisePropertyChanged(() => PasswordInputFieldFeedbackTextErrorText);
            }
        }

        public string RepeatPassword
        {
            get => _repeatPassword;
            set
            {
                _repeatPassword = value;
                // Only the button state is refreshed here; the match with Password is checked when
                // either password field goes Pending, when Password changes, or when the button is
                // pressed.
                VerifyInputAndUpdateButtonDisabledState();
                RaisePropertyChanged(() => RepeatPassword);
            }
        }
        public string RepeatPasswordImageResource
        {
            get => _repeatPasswordImageResource;
            set
            {
                _repeatPasswordImageResource = value;
                RaisePropertyChanged(() => RepeatPasswordImageResource);
            }
        }

        public bool RepeatPasswordIsSecure
        {
            get => _repeatPasswordIsSecure;
            set
            {
                _repeatPasswordIsSecure = value;
                RepeatPasswordImageResource = _repeatPasswordIsSecure ? "basic_eye" : "basic_eye_strikethrough";
                RaisePropertyChanged(() => RepeatPasswordIsSecure);
            }
        }

        public InputFieldContentState RepeatPasswordInputFieldContentState
        {
            get => _repeatPasswordInputFieldContentState;
            set
            {
                _repeatPasswordInputFieldContentState = value;
                RaisePropertyChanged(() => RepeatPasswordInputFieldContentState);
            }
        }

        public InputFieldInteractionState RepeatPasswordInputFieldInteractionState
        {
            get => _repeatPasswordInputFieldInteractionState;
            set
            {
                _repeatPasswordInputFieldInteractionState = value;
                if (_repeatPasswordInputFieldInteractionState == InputFieldInteractionState.Typing)
                {
                    RepeatPasswordInputFieldContentState = InputFieldContentState.Regular;
                }
                else if (_repeatPasswordInputFieldInteractionState == InputFieldInteractionState.Pending)
                {
                    ValidateIfPasswordsMatchIfBothAreNotEmpty();
                }
                VerifyInputAndUpdateButtonDisabledState();
                RaisePropertyChanged(() => RepeatPasswordInputFieldInteractionState);
            }
        }

        public string RepeatPasswordInputFieldFeedbackTextErrorText
        {
            get => _repeatPasswordInputFieldFeedbackTextErrorText;
            set
            {
                _repeatPasswordInputFieldFeedbackTextErrorText = value;
                RaisePropertyChanged(() => RepeatPasswordInputFieldFeedbackTextErrorText);
            }
        }

        public bool CreateAccountButtonDisabled
        {
            get => _createAccountButtonDisabled;
            set
            {
                _createAccountButtonDisabled = value;
                RaisePropertyChanged(() => CreateAccountButtonDisabled);
            }
        }

        public bool TermsOfUseAccepted
        {
            get
            {
                return _termsOfUseAccepted;
            }
            set
            {
                _termsOfUseAccepted = value;
                VerifyInputAndUpdateButtonDisabledState();
                // Analytics fire only when the box becomes ticked; unticking sends nothing.
                SendAnalyticsForTermsOfUseAcceptedState();
                RaisePropertyChanged(() => TermsOfUseAccepted);
            }
        }

        public CreateAccountFormViewModel(IAccountService accountService, IEnvironmentService environmentService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _accountService = accountService;
            _environmentService = environmentService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override async System.Threading.Tasks.Task Initialize()
        {
            await base.Initialize();
            // Results arrive through the callbacks rather than a return value; if loading fails,
            // both lists stay empty and AllPasswordRequirementsMet then passes.
            await _accountService.GetPasswordRequirementsAsync(
                OnGetPasswordRequirementsSuccess,
                OnGetPasswordRequirementsError);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task OnGetPasswordRequirementsSuccess(List<PasswordRequirement> passwordRequirements)
        {
            List<CriteriaItem> criteriaItems = new List<CriteriaItem>();
            foreach (PasswordRequirement passwordRequirement in passwordRequirements)
            {
                // Every item starts with no image and in the Neutral state; its label comes
                // straight from the requirement.
                criteriaItems.Add(
                    new CriteriaItem(
                        string.Empty, // No Image Resource
                        passwordRequirement.Label,
                        CriteriaState.Neutral
                    )
                );
            }

            // ! WARNING: This mutates the underlying collection.
            PasswordCriteria.ReplaceWith(criteriaItems);

            // The rule list is refilled after the checklist, so both end up with the same count
            // and order, which ValidatePassword relies on when indexing.
            _passwordRequirements.Clear();
            _passwordRequirements.AddRange(passwordRequirements);

            return Task.CompletedTask;
        }

        private async Task OnGetPasswordRequirementsError(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(
                serviceStatus,
                nameof(IAccountService.GetPasswordRequirementsAsync));
        }

        private async Task ExecuteTermsOfUseLinkClickedCommandAsync()
        {
            // The analytics event is sent before the URL is checked, so it fires even when no page
            // can be opened.
            SendAnalytics(AnalyticsEvents.event_create_account_open_terms);
            var url = _environmentService.EmployeeTermsUrl;
            // A missing URL and a failed open both end in the same general-error toast, tagged
            // with this screen and handler name.
            if (!string.IsNullOrEmpty(url))
            {
                bool success = await BrowserUtils.OpenAsync(
                    url,
                    TermsOfUseClickableText
                );
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName,
                        nameof(ExecuteTermsOfUseLinkClickedCommandAsync));
                }
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName,
                    nameof(ExecuteTermsOfUseLinkClickedCommandAsync));
            }
        }

        private async Task ExecutePrivacyStatementLinkClickedCommandAsync()
        {
            // Follows the same flow as the terms link, using the privacy statement URL and its
            // clickable text.
            SendAnalytics(AnalyticsEvents.event_create_account_open_privacy_statement);
            var url = _environmentService.PrivacyStatementUrl;
            if (!string.IsNullOrEmpty(url))
            {
                bool success = await BrowserUtils.OpenAsync(
                    url,
                    PrivacyStatementClickableText
                );
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName,
                        nameof(ExecutePrivacyStatementLinkClickedCommandAsync));
                }
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName,
                    nameof(ExecutePrivacyStatementLinkClickedCommandAsync));
            }
        }


        private Task ExecuteCreateAccountButtomCommandAsync()
        {
            // The match is checked before the e-mail, so with both wrong only the repeat-password
            // error is shown and scrolled to. Each failure also disables the button until a later
            // input change re-runs the button check.
            if (Password != RepeatPassword)
            {
                RepeatPasswordInputFieldFeedbackTextErrorText = _passwordsDoNotMatchErrorText;
                RepeatPasswordInputFieldContentState = InputFieldContentState.Error;
                ScrollToRepeatPasswordInputFieldToSeeError?.Invoke();
                CreateAccountButtonDisabled = true;
                return Task.CompletedTask;
            }

            if (!IsEmailAddressValid())
            {
                EmailAddressInputFieldFeedbackTextErrorText = _invalidEmailAddressErrorText;
                EmailAddressInputFieldContentState = InputFieldContentState.Error;
                ScrollToEmailAddressInputFieldToSeeError?.Invoke();
                CreateAccountButtonDisabled = true;
                return Task.CompletedTask;
            }

            // The request runs inside a notify task so the command returns at once while the view
            // follows the task's progress.
            CreateAccountNotifyTask = MvxNotifyTask.Create(CreateAccountAsync);
            return Task.CompletedTask;
        }

        private async Task CreateAccountAsync()
        {
            await _accountService.CreateAccountAsync(
                AccountActivationType.General,
                EmailAddress,
                Password,
                OnCreateAccountSuccess,
                OnCreateAccountFailure
            );
        }

        private async Task OnCreateAccountSuccess(CreateAccountResult createAccountResult)
        {
            // A null result gets a general-error toast; no field is marked.
            if (createAccountResult == null)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName,
                    nameof(OnCreateAccountSuccess));
                return;
            }

            if (createAccountResult.ResultType == CreateAccountResultType.Created)
            {
                SendAnalytics(AnalyticsEvents.event_create_account_success, new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_user_employee_creator, AnalyticsEvents.parameter_value_user_creator }
                });

                // Opens the activation screen with the e-mail as user name and the
                // creation-confirmation state.
                await NavigationService.Navigate<ActivatedAccountViewModel,
                    ActivatedActivatedNavigationParameter>(new ActivatedActivatedNavigationParameter()
                {
                    UserName = EmailAddress,
                    AccountActivationState = AccountActivationState.AccountCreationConfirmation
                });
            }
            else
            {
                // Any result other than Created disables the button; result types other than
                // PasswordInvalid and UsernameInUse get no further handling.
                CreateAccountButtonDisabled = true;

                if (createAccountResult.ResultType == CreateAccountResultType.PasswordInvalid)
                {
                    // The server message replaces the feedback text only when present; otherwise
                    // the previous text stays.
                    if (!string.IsNullOrEmpty(createAccountResult.ErrorMessage))
                    {
                        PasswordInputFieldFeedbackTextErrorText =
                            TextService.Format(createAccountResult.ErrorMessage, TextType.Label);
                    }

                    PasswordContentFieldContentState = InputFieldContentState.Error;
                    ScrollToPasswordInputFieldToSeeError?.Invoke();

                    // Refetches the rules only when none were loaded, for example after a failed
                    // initial load, so the checklist can show what the server expects.
                    if (_passwordRequirements?.Count == 0)
                    {
                        await _accountService.GetPasswordRequirementsAsync(
                            OnGetPasswordRequirementsSuccess,
                            OnGetPasswordRequirementsError);
                    }
                }
                else if (createAccountResult.ResultType == CreateAccountResultType.UsernameInUse)
                {
                    // As with the password, the server message is used only when non-empty; the
                    // e-mail field is then marked and scrolled to.
                    if (!string.IsNullOrEmpty(createAccountResult.ErrorMessage))
                    {
                        EmailAddressInputFieldFeedbackTextErrorText =
                            TextService.Format(createAccountResult.ErrorMessage, TextType.Label);
                    }

                    EmailAddressInputFieldContentState = InputFieldContentState.Error;
                    ScrollToEmailAddressInputFieldToSeeError?.Invoke();
                }
            }
        }

        private Task OnCreateAccountFailure(ServiceStatus serviceStatus)
        {
            // The button is disabled before the error service takes over; the creating method's
            // name is passed as the source.
            CreateAccountButtonDisabled = true;
            return _serviceErrorHandlingService.HandleErrorServiceResponse(
                serviceStatus,
                nameof(CreateAccountAsync)
            );
        }

        /// <summary>
        /// Runs on every Password change. The match check goes first, so it reads the criteria
        /// states left by the previous value. Each rule is tested with Regex.IsMatch, which
        /// succeeds on a match anywhere in the text: with a rule \d, "abc" stays Neutral and "abc1"
        /// turns Confirmed. An empty password resets every item to Neutral.
        /// </summary>
        private void ValidatePassword()
        {
            ValidateIfPasswordsMatchIfBothAreNotEmpty();

            for (int i = 0; i < _passwordRequirements.Count; i++)
            {
                if (!string.IsNullOrEmpty(Password))
                {
                    bool isMatching = Regex.IsMatch(Password, _passwordRequirements[i].Regex);
                    PasswordCriteria[i].CriteriaState =
                        isMatching ? CriteriaState.Confirmed
                            : CriteriaState.Neutral;
                }
                else
                {
                    PasswordCriteria[i].CriteriaState = CriteriaState.Neutral;
                }
            }
            // Replacing the collection with a copy of itself raises a collection-change
            // notification so bound views redraw the updated states.
            PasswordCriteria.ReplaceWith(PasswordCriteria.ToList());
        }

        /// <summary>
        /// An empty checklist counts as all met, so the button is not blocked when no rules were
        /// loaded. Otherwise it stops at the first item that is not Confirmed: states Confirmed,
        /// Neutral, Confirmed return false after two items.
        /// </summary>
        private bool AllPasswordRequirementsMet()
        {
            if (PasswordCriteria?.Count == 0)
            {
                return true;
            }
            bool allMet = true;
            foreach (var item in PasswordCriteria)
            {
                if (item.CriteriaState != CriteriaState.Confirmed)
                {
                    allMet = false;
                    break;
                }
            }

            return allMet;
        }



        private void SendAnalyticsForTermsOfUseAcceptedState()
        {
            if (TermsOfUseAccepted)
            {
                SendAnalytics(AnalyticsEvents.event_create_account_accept_terms);
            }
        }

        private void TogglePasswordSecureContent()
        {
            PasswordIsSecure = !PasswordIsSecure;
        }

        private void ToggleRepeatPasswordSecureContent()
        {
            RepeatPasswordIsSecure = !RepeatPasswordIsSecure;
        }

        private void VerifyInputAndUpdateButtonDisabledState()
        {
            // Enables the button only when all three fields are non-empty and not in Error, the
            // terms are accepted and every checklist item is Confirmed; a single miss disables it.
            if (!string.IsNullOrEmpty(EmailAddress) // Not empty
                && EmailAddressInputFieldContentState != InputFieldContentState.Error // Not an error

                && !string.IsNullOrEmpty(Password) // Not empty
                && PasswordContentFieldContentState != InputFieldContentState.Error // Not an error

                && !string.IsNullOrEmpty(RepeatPassword) // Not empty
                && RepeatPasswordInputFieldContentState != InputFieldContentState.Error // Not an error

                && TermsOfUseAccepted // Terms Of Use Accepted

                && AllPasswordRequirementsMet() // All Password Requirements Met
            )
            {
                CreateAccountButtonDisabled = false;
            }
            else
            {
                CreateAccountButtonDisabled = true;
            }
        }

        /// <summary>
        /// An empty e-mail leaves the field state untouched, so leaving a blank field shows no
        /// error; the button check still treats it as incomplete.
        /// </summary>
        private void ValidateEmailAddressIfNotEmpty()
        {
            if (string.IsNullOrEmpty(EmailAddress))
            {
                return;
            }

            if (IsEmailAddressValid())
            {
                EmailAddressInputFieldContentState = InputFieldContentState.Regular;
                EmailAddressInputFieldFeedbackTextErrorText = string.Empty;
            }
            else
            {
                // The text is set before the Error state so the message is already in place when
                // the field switches to its error look.
                EmailAddressInputFieldFeedbackTextErrorText = _invalidEmailAddressErrorText;
                EmailAddressInputFieldContentState = InputFieldContentState.Error;
            }
        }

        private bool IsEmailAddressValid()
        {
            // Empty text fails here first; any further format rules come from
            // ValidationUtils.IsValidEmail.
            return !string.IsNullOrEmpty(EmailAddress) && ValidationUtils.IsValidEmail(EmailAddress);
        }

        private void ValidatePasswordIfNotEmpty()
        {
            if (string.IsNullOrEmpty(Password))
            {
                return;
            }

            // Passing clears both the error look and the text; failing shows the generic
            // invalid-password text, not the labels of the unmet rules.
            if (AllPasswordRequirementsMet())
            {
                PasswordContentFieldContentState = InputFieldContentState.Regular;
                PasswordInputFieldFeedbackTextErrorText = string.Empty;
            }
            else
            {
                PasswordInputFieldFeedbackTextErrorText = _invalidPasswordErrorText;
                PasswordContentFieldContentState = InputFieldContentState.Error;
            }
        }

        private void ValidateIfPasswordsMatchIfBothAreNotEmpty()
        {
            if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(RepeatPassword))
            {
                return;
            }

            // A mismatch is reported only once the first password meets every rule.
            if (!AllPasswordRequirementsMet())
            {
                return;
            }

            if (Password != RepeatPassword)
            {
                RepeatPasswordInputFieldFeedbackTextErrorText = _passwordsDoNotMatchErrorText;
                RepeatPasswordInputFieldContentState = InputFieldContentState.Error;
            }
            else
            {
                // A match clears the error look; the feedback text is left as it was.
                RepeatPasswordInputFieldContentState = InputFieldContentState.Regular;
            }
        }
    }
}
