/*
 * Base wizard step that collects a username and password, runs a subclass-supplied check and
 * reports the outcome to the wizard. Setting either credential recomputes ProceedButtonEnabled.
 * The Next command shows a loader, awaits DoValidate, sends an analytics event carrying the
 * resulting status, and then branches. Success marks the step completed, publishes a
 * token-expired-completed message and raises IsFinished. A locked account, wrong credentials in
 * verification mode, an inactive account and other failures are each handled separately.
 * Translations load in Prepare and again on each language change, and one validated flag backs
 * both IsCompleted and IsValid.
 */
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.TokenExpired;
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.ViewModels.Account;
using MeltaVo.Core.ViewModels.ForgotLogin;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.ViewModels.SetupWizard;
using MeltaVo.Core.Utils;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.SubViewModels.Security.Authentication.Account
{
    [AllowedUserRole(UserRole.All)]
    public abstract class AccountBasedAuthenticationWizardSubViewModel : BaseSubViewModel, ITranslatedViewModel, IMvxWizardSubViewModel
    {
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityNameLogin = "login";
        private const string AnalyticsFunctionalityNameForgotLogin = "forgotlogin";

        private const string AnalyticsForgotLoginLabelUsername = "username";
        private const string AnalyticsForgotLoginLabelPassword = "password";
        private const string AnalyticsForgotLoginLabelUsernamePassword = "usernamepassword";
        private const string AnalyticsForgotLoginLabelNone = "none";

        private const string TranslationKeyUsernameHint = "authentication.username.message";
        private const string TranslationKeyPasswordHint = "authentication.password.message";
        private const string TranslationKeyForgotLogin = "authentication.forgotlogin.text";

        private IMvxAsyncCommand mNextCommand;
        private IMvxAsyncCommand mForgotLoginCommand;

        private string mIntroText = string.Empty;

        private string mUsernameHint = string.Empty;
        private string mUsername = string.Empty;

        private string mPasswordHint = string.Empty;
        private string mPassword = string.Empty;

        private string mTitleText = string.Empty;
        private string mButtonText = string.Empty;

        private string mForgotPasswordText = string.Empty;
        private string mForgotUsernameText = string.Empty;

        private string mForgotLoginText = string.Empty;

        private bool mProceedButtonEnabled = false;

        private bool mValidatedSuccessfully = false;

        /// <summary>
        /// Set by the subclass constructor. When true, WrongCredentials goes to
        /// HandleVerificationCredentialsError instead of the generic error path.
        /// </summary>
        private readonly bool isVerification;
        /// <summary>
        /// Performs the actual credential check; the returned status selects the branch taken in
        /// ValidateAsync.
        /// </summary>
        protected abstract Task<ServiceStatus> DoValidate();

        protected AccountBasedAuthenticationWizardSubViewModel(bool isVerification)
        {
            // The virtual UpdateProceedButtonState runs here before any derived constructor body
            // has run, so an override must not depend on derived fields.
            this.isVerification = isVerification;
            UpdateProceedButtonState();
        }

        public override void Prepare()
        {
            base.Prepare();
            // Sets the hint and forgot-login texts; subclasses extend LoadTranslations to add
            // their title and button text.
            LoadTranslations();
        }

        #region Public

        public string TranslatedIntroText
        {
            get => mIntroText;
            protected set
            {
                mIntroText = value;
                RaisePropertyChanged(() => TranslatedIntroText);
            }
        }

        public string TranslatedUsernameHint
        {
            get => mUsernameHint;
            private set
            {
                mUsernameHint = value;
                RaisePropertyChanged(() => TranslatedUsernameHint);
            }
        }

        public string Username
        {
            get => mUsername;
            set
            {
                mUsername = value;
                RaisePropertyChanged(() => Username);
                // Every change re-evaluates whether proceeding is allowed; Password does the same.
                UpdateProceedButtonState();
            }
        }

        public string TranslatedPasswordHint
        {
            get => mPasswordHint;
            private set
            {
                mPasswordHint = value;
                RaisePropertyChanged(() => TranslatedPasswordHint);
            }
        }

        public string Password
        {
            get => mPassword;
            set
            {
                mPassword = value;
                RaisePropertyChanged(() => Password);
                UpdateProceedButtonState();
            }
        }

        public string TranslatedProceedButtonText
        {
            get => mButtonText;
            protected set
            {
                mButtonText = value;
                RaisePropertyChanged(() => TranslatedProceedButtonText);
            }
        }

        public string TranslatedTitleText
        {
            get => mTitleText;
            protected set
            {
                mTitleText = value;
                RaisePropertyChanged(() => TranslatedTitleText);
            }
        }

        public bool ProceedButtonEnabled
        {
            get => mProceedButtonEnabled;
            protected set
            {
                mProceedButtonEnabled = value;
                RaisePropertyChanged(() => ProceedButtonEnabled);
            }
        }

        public string ForgotLoginText
        {
            get => mForgotLoginText;
            set
            {
                mForgotLoginText = value;
                RaisePropertyChanged(() => ForgotLoginText);
            }
        }

        public IMvxAsyncCommand Next
        {
            get
            {
                // Created lazily on first access and then reused, so all bindings share one
                // command instance.
                return mNextCommand ?? (mNextCommand = new MvxAsyncCommand(ValidateAndProceed));
            }
        }

        public IMvxAsyncCommand ForgotLoginCommand
        {
            get
            {
                return mForgotLoginCommand ?? (mForgotLoginCommand = new MvxAsyncCommand(OnForgotLoginButtonClicked));
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// The label records which fields were non-empty. For example, a filled username and an
        /// empty password give the label "username", so the login subclass sends
        /// "loginwizard.button.forgotlogin.click.username".
        /// </summary>
        private async Task OnForgotLoginButtonClicked()
        {
            string label = AnalyticsForgotLoginLabelNone;
            var username = !string.IsNullOrEmpty(Username);
            var password = !string.IsNullOrEmpty(Password);

            if (username && password)
            {
                label = AnalyticsForgotLoginLabelUsernamePassword;
            }
            else if (username)
            {
                label = AnalyticsForgotLoginLabelUsername;
            }
            else if (password)
            {
                label = AnalyticsForgotLoginLabelPassword;
            }

            string analyticsKey = string.Join(".", GetAnalyticsComponentName(), AnalyticsControlType, AnalyticsFunctionalityNameForgotLogin, AnalyticsActionType, label);
            AnalyticsService.Send(analyticsKey);

            await MvxNavigationService.Navigate<ForgotLoginWizardViewModel>();
        }

        /// <summary>
        /// The completion message is published only if a messenger resolves, and only on success;
        /// on any failure the step stays open and IsFinished is not raised.
        /// </summary>
        private async Task ValidateAndProceed()
        {
            var validated = await ValidateAsync();
            if(validated)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxTokenExpiredCompletedMessage(this));
                RaiseIsFinished();
            }
        }

        private async Task ResetPasswordFailure(ServiceStatus status)
        {
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }
        private async Task<bool> ValidateAsync()
        {
            LoadingManager.ShowOverlayLoader();
            // Reset before the check so that IsCompleted and IsValid read false while validation
            // is in flight and after any failure.
            mValidatedSuccessfully = false;
            ToggleLoadingState(true);
            var status = await DoValidate();
            ToggleLoadingState(false);
            // The loader is hidden before any branch navigates or shows an error.
            LoadingManager.HideOverlayLoader();

            // The key carries no label part; the status name is sent as the label override
            // instead. For example, a successful login sends "loginwizard.button.login.click" with
            // the label "Success".
            string analyticsKey = string.Join(".", GetAnalyticsComponentName(), AnalyticsControlType, AnalyticsFunctionalityNameLogin, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { "override.label", status.ToString() } });

            // Branches are tested in order. WrongCredentials outside verification mode, and
            // NotActivated while new accounts are disabled, fall through to the generic error
            // handling.
            if (status == ServiceStatus.Success)
            {
                mValidatedSuccessfully = true;
            }
            else if(status == ServiceStatus.AccountLocked)
            {
                mValidatedSuccessfully = false;
                await HandleAccountLocked();
            }
            else if(status == ServiceStatus.WrongCredentials && isVerification)
            {
                mValidatedSuccessfully = false;
                HandleVerificationCredentialsError();
            }
            else if (status == ServiceStatus.NotActivated && EnvironmentService.NewAccountEnabled)
            {
                mValidatedSuccessfully = false;
                await HandleAccountNotActivated();
            }
            else 
            {
                mValidatedSuccessfully = false;
                await HandleErrorServiceResponse(status);
            }

            return mValidatedSuccessfully;
        }

        /// <summary>
        /// Wrong credentials while verifying: reported like any other failed service call.
        /// </summary>
        protected virtual void HandleVerificationCredentialsError()
        {
            // The returned task is discarded, so ValidateAsync can return false before this error
            // handling finishes.
            _ = HandleErrorServiceResponse(ServiceStatus.WrongCredentials);
        }

        private async Task HandleAccountLocked()
        {
            await MvxNavigationService.Navigate<AccountBlockedViewModel>();
        }

        private async Task HandleAccountNotActivated()
        {
            // Closes this step before navigating, then passes the username and the
            // inactivated-account state as a JSON string. If no JSON converter resolves, the
            // navigation parameter is null.
            await MvxNavigationService.Close(this);
            var accountNavigationInfo = new AccountNavigationInfo(Username, AccountActivationState.InactivatedAccountFailure, null);

            var navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>()?.SerializeObject(accountNavigationInfo);

            await MvxNavigationService.Navigate<AccountCreationConfirmViewModel, string>(navigationObject);
        }

        /// <summary>
        /// IsCompleted and IsValid both mirror the result of the last validation.
        /// </summary>
        public bool IsCompleted => mValidatedSuccessfully;

        public void OnLanguageChanged(LanguageType newLanguage)
        {
            // Calls the virtual LoadTranslations, so subclass texts are refreshed too.
            LoadTranslations();
        }

        public virtual void LoadTranslations()
        {
            TranslatedUsernameHint = Text.Get(TranslationKeyUsernameHint);
            TranslatedPasswordHint = Text.Get(TranslationKeyPasswordHint);
            ForgotLoginText = Text.Get(TranslationKeyForgotLogin);
        }

        public bool IsValid => mValidatedSuccessfully;

        protected virtual void UpdateProceedButtonState()
        {
            // Both fields must be non-empty; a value made only of whitespace still counts as
            // filled.
            ProceedButtonEnabled = !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);
        }

        #endregion
    }
}
