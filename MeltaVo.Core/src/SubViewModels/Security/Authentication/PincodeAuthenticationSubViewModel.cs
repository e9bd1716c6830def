/*
 * Runs the PIN check for an already logged-in user as one wizard step. The view fills
 * SubmittedPincode and invokes SubmitPinCommand. That command verifies the PIN through
 * UserService.LoginAsync and sends an analytics event labelled with the result. A valid result
 * finishes the step. An invalid result advances the attempt status, which rewrites the entry
 * label, and raises ValidationError. Either blocked result publishes MvxPinBlockLogoutMessage and
 * navigates to PincodeResetViewModel. IsValid reports the outcome of the latest submission. Texts
 * load in Prepare and again on language change, and the entry label follows PincodeStatus.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Pincode;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.SubViewModels.Security.Authentication
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class PincodeAuthenticationSubViewModel : BaseSubViewModel, ITranslatedViewModel, IMvxWizardSubViewModel
    {
        #region Constants
        public const string AnalyticsComponentName = "pincodeauthentication";

        // Analytics keys
        private const string AnalyticsControlTypePinControl = "pincontrol";
        private const string AnalyticsControlTypeButton = "button";

        private const string AnalyticsActionTypePinControl = "setpin";
        private const string AnalyticsActionTypeButton = "click";

        private const string AnalyticsFunctionalityNameAuthenticate = "authenticate";
        private const string AnalyticsFunctionalityNameForgotPin = "forgotpin";


        private const string TranslationKeyInitialPincodeLabel = "pincode.authentication.label.message";
        private const string TranslationKeyPincodeSecondAttempt = "pincode.login.invalid.first";
        private const string TranslationKeyPincodeThirdAttempt = "pincode.login.invalid.second";

        private const string TranslationKeyTitle = "pincode.authentication.title.label.message";
        private const string TranslationKeyChangePinButton = "pincode.login.changepincode.message";

        /// <summary>
        /// Backs IsValid. Every submission resets it to false before awaiting the login, so the
        /// step reports valid only after a PincodeValid result.
        /// </summary>
        private bool mAuthenticatedSuccessfully;
        #endregion


        #region Overrides for analytics
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        #endregion

        private string mIntroText = string.Empty;
        private string mTitleText = string.Empty;
        private string mNewPinText = string.Empty;
        private string mPincode = string.Empty;
        private string mPincodeEntryLabel = string.Empty;

        /// <summary>
        /// Stays true until the first invalid result. It decides whether an invalid result moves
        /// the status to Second or to Third.
        /// </summary>
        private bool mFirstTry = true;

        #region Lifecycle
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }
        #endregion

        // Title label
        public string TitleText
        {
            get => mTitleText;
            private set
            {
                mTitleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        public string TranslatedSetNewPinLabel
        {
            get => mNewPinText;
            private set
            {
                mNewPinText = value;
                RaisePropertyChanged(() => TranslatedSetNewPinLabel);
            }
        }

        public string PincodeEntryLabel
        {
            get => mPincodeEntryLabel;
            set
            {
                mPincodeEntryLabel = value;
                RaisePropertyChanged(() => PincodeEntryLabel);
            }
        }

        /// <summary>
        /// Starts at First, so the initial label is the plain entry prompt until an attempt fails.
        /// </summary>
        private PincodeAuthenticationStatus _pincodeStatus = PincodeAuthenticationStatus.First;
        /// <summary>
        /// The setter refreshes PincodeEntryLabel. Assign this property rather than the field, or
        /// the label will not follow the attempt count.
        /// </summary>
        private PincodeAuthenticationStatus PincodeStatus
        {
            get => _pincodeStatus;
            set { 
                _pincodeStatus = value;
                UpdatePincodeLabel();
            }
        }

        /// <summary>
        /// Updates the Pincode entry label according to the current state.
        /// </summary>
        private void UpdatePincodeLabel()
        {
            // Update label depending on status
            switch (PincodeStatus)
            {
                // Each status maps to its own translation key. A status outside these three cases
                // leaves the current label unchanged.
                case PincodeAuthenticationStatus.First:
                    PincodeEntryLabel = Text.Get(TranslationKeyInitialPincodeLabel, TextType.Default);
                    break;
                case PincodeAuthenticationStatus.Second:
                    PincodeEntryLabel = Text.Get(TranslationKeyPincodeSecondAttempt, TextType.Default);
                    break;
                case PincodeAuthenticationStatus.Third:
                    PincodeEntryLabel = Text.Get(TranslationKeyPincodeThirdAttempt, TextType.Default);
                    break;
            }
        }

        public string SubmittedPincode
        {
            get => mPincode;
            set
            {
                mPincode = value;
                RaisePropertyChanged(() => SubmittedPincode);
            }
        }

        private IMvxCommand mPincodeCompleted;
        /// <summary>
        /// Created lazily once and then reused, so every binding shares the same command instance.
        /// </summary>
        public IMvxCommand SubmitPinCommand => mPincodeCompleted ?? (mPincodeCompleted = new MvxAsyncCommand(ExecuteSubmitPinCommand));

        private async Task ExecuteSubmitPinCommand()
        {
            // Cleared before the await, so IsValid cannot report a stale success while LoginAsync
            // is pending.
            mAuthenticatedSuccessfully = false;
            var result = await UserService.LoginAsync(SubmittedPincode);
            // Builds the key "pincodeauthentication.pincontrol.authenticate.setpin".
            var analyticsKey = string.Join(".", new[] { AnalyticsComponentName, AnalyticsControlTypePinControl, AnalyticsFunctionalityNameAuthenticate, AnalyticsActionTypePinControl });
            // The label override is the enum name of the result, for example "PincodeInvalid", so
            // each outcome is counted separately.
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { "override.label", result.ToString() } });
            switch (result)
            {
                case PincodeVerifyStatus.PincodeValid:
                    mAuthenticatedSuccessfully = true;
                    SubmittedPincode = string.Empty;
                    // This is the only branch that completes the wizard step. Every other result
                    // leaves the user on this screen or navigates away.
                    RaiseIsFinished();
                    break;
                case PincodeVerifyStatus.PincodeInvalid:
                    mAuthenticatedSuccessfully = false;
                    SubmittedPincode = string.Empty;
                    // Trace: the first invalid attempt gives Second and clears mFirstTry. Later
                    // invalid attempts give Third. Setting the property also updates the label.
                    PincodeStatus = mFirstTry ? PincodeAuthenticationStatus.Second : PincodeAuthenticationStatus.Third;
                    mFirstTry = false;
                    // Raised after the entry is cleared and the label is updated, so handlers see
                    // the new state.
                    RaiseValidationError();
                    break;
                // Both blocked results take the same path: the entry is cleared, the blocked
                // message is published and the app navigates to the reset screen.
                case PincodeVerifyStatus.PincodeInvalidAndBlocked:
                    mAuthenticatedSuccessfully = false;
                    SubmittedPincode = string.Empty;
                    await NavigateToCleanPincodeViewAfterPincodeBlocked();
                    break;
                case PincodeVerifyStatus.PincodeBlocked:
                    mAuthenticatedSuccessfully = false;
                    SubmittedPincode = string.Empty;
                    await NavigateToCleanPincodeViewAfterPincodeBlocked();
                    break;
            }
        }

        private async Task NavigateToCleanPincodeViewAfterPincodeBlocked()
        {
            // The null-conditional skips Publish when resolution yields null. Navigation below
            // still happens in that case.
            DependencyUtils.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>()?.Publish(new MvxPinBlockLogoutMessage(this));
            // Runs after the message is published, so subscribers receive it before the reset
            // screen opens.
            await MvxNavigationService.Navigate<PincodeResetViewModel>();
        }

        public event EventHandler ValidationError;

        protected virtual void RaiseValidationError()
        {
            // A fresh EventArgs on each failure. Handlers are invoked only if any are subscribed.
            ValidationError?.Invoke(this, new EventArgs());
        }


        private IMvxAsyncCommand mNewPinCommand;
        public IMvxAsyncCommand SetNewPin => mNewPinCommand ?? (mNewPinCommand = new MvxAsyncCommand(ExecuteSetNewPin));

        private async Task ExecuteSetNewPin()
        {
            // Builds the key "pincodeauthentication.button.forgotpin.click". Unlike the blocked
            // path, this path publishes no logout message before navigating.
            var analyticsKey = string.Join(".", new[] { AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNameForgotPin, AnalyticsActionTypeButton });
            AnalyticsService.Send(analyticsKey);
            await MvxNavigationService.Navigate<PincodeResetViewModel>();
        }

        public bool IsValid => mAuthenticatedSuccessfully;

        #region Language change and translations
        /// <summary>
        /// Raised when the language is changed from the app settings
        /// </summary>
        /// <param name="newLanguage"></param>
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            LoadTranslations();
        }

        public void LoadTranslations()
        {
            // Re-reads the label text for the current status, so a language change keeps the
            // attempt state and only retranslates it.
            UpdatePincodeLabel();

            TitleText = Text.Get(TranslationKeyTitle, TextType.Default);
            TranslatedSetNewPinLabel = Text.Get(TranslationKeyChangePinButton, TextType.Default);
        }
        #endregion
    }
}
