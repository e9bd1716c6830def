/*
 * Runs the wizard step where a new PIN is entered and then repeated. Each change to FirstPincode
 * or SecondPincode re-checks both with UserService.IsValidPincode. Once the first is valid the
 * label switches to the repeat prompt, and once both are valid the Next command runs
 * ValidateAndProceed. That method compares the two PINs and stores a matching PIN through
 * UserService.StorePincodeAsync. On a mismatch or incomplete entry it sets an error status, clears
 * both fields and raises ValidationError. Analytics records either outcome, and only success
 * raises IsFinished. Prepare(parameters) turns the string parameters into the authenticated and
 * reset flags.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels;
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Analytics;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.SubViewModels.Security.Setup
{
    [AllowedUserRole(UserRole.All)]
    public class PincodeSetupWizardSubViewModel : BaseSubViewModel, ITranslatedViewModel, IMvxWizardSubViewModel, IMvxViewModel<PincodeSetupWizardNavParams>
    {
        #region Constants
        public const string AnalyticsComponentName = "pincodesetupwizard";

        // Analytics keys
        private const string AnalyticsControlType = "pincontrol";
        private const string AnalyticsActionType = "setpin";
        private const string AnalyticsFunctionalityNameSetPin = "setpin";
        private const string AnalyticsLabelFinish = "finish";
        private const string AnalyticsLabelWrongCombination = "wrongcombination";

        private const string TranslationKeyTitle = "pincode.setup.title.message";
        private const string TranslationKeyChoosePin = "change.pincode.choose.message";
        private const string TranslationKeyRepeatPin = "pincode.setup.repeat.message";
        private const string TranslationKeyError = "pincode.not.matches.message";

        /// <summary>
        /// Parameter names with the values Prepare matches against. The comparison is ordinal and
        /// case-sensitive, so "Authenticated" does not count.
        /// </summary>
        public const string ParamAuthenticated = "authenticationState";
        public const string ValueAuthenticated = "authenticated";

        public const string ParamResetView = "isPincodeReset";
        public const string ValueResetView = "isPincodeReset";
        #endregion

        #region Overrides for analytics
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        #endregion

        private bool mIsAuthenticatedView = false;
        private string mPincodeLabelText = string.Empty;
        private string mTitleLabel = string.Empty;
        private string mWhyPincodeLabelText = string.Empty;
        private string mNewPincodeLabelText = string.Empty;
        private string mRepeatPincodeLabelText = string.Empty;
        private string mButtonText = string.Empty;
        private string mRetryMessage = string.Empty;
        private string mFillBothPinsMessage = string.Empty;
        private string mPincodesNotMatchingMessage = string.Empty;
        private string mPincodeStatusLabel = string.Empty;
        private string mFirstPincode = string.Empty; // The entered pincode
        private string mSecondPincode = string.Empty; // The repeated pincode
        private bool mIsValid = false; // Used to determine wether the wizard step was completed with valid input

        /// <summary>
        /// True only when the view is also authenticated. Prepare never sets it otherwise.
        /// </summary>
        private bool mIsPincodeReset = false;

        /// <summary>
        /// Built lazily by Next. UpdateCompletion also executes it directly.
        /// </summary>
        private MvxAsyncCommand mNextCommand;


        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }

        /// <summary>
        /// Null parameters leave both flags false. Example: AuthenticationState "authenticated"
        /// with IsPincodeReset "isPincodeReset" sets both flags true. The same IsPincodeReset with
        /// a null or other AuthenticationState sets both false.
        /// </summary>
        public void Prepare(PincodeSetupWizardNavParams parameters)
        {
            if(parameters != null)
            {
                // Set authentication info for view.
                mIsAuthenticatedView = !string.IsNullOrEmpty(parameters.AuthenticationState) 
                                    && parameters.AuthenticationState.Equals(ValueAuthenticated);

                // Set pincode reseting state.
                mIsPincodeReset = mIsAuthenticatedView
                                    && !string.IsNullOrEmpty(parameters.IsPincodeReset) 
                                    && parameters.IsPincodeReset.Equals(ValueResetView);
            }
        }

        #region IMvxWizardSubViewModel implementations

        public bool IsValid { get => mIsValid; }

        public bool isIsAuthenticatedView { get => mIsAuthenticatedView; }

        public bool IsPincodeResetView { get => mIsPincodeReset; }

        /// <summary>
        /// Wraps ValidateAndProceed. The view can bind it, and UpdateCompletion triggers it
        /// automatically once both PINs pass the format check.
        /// </summary>
        public IMvxCommand Next { get => mNextCommand ?? (mNextCommand = new MvxAsyncCommand(ValidateAndProceed)); }


       
        // We need a wrapper around raising isFinished to be able to do async stuff
        public async Task ValidateAndProceed()
        {
            // Awaited first, so a matching PIN is already stored before analytics runs and the
            // step finishes.
            var validated = await ValidateAndSavePin();
            var analyticsKey = string.Join(".", new[] { AnalyticsComponentName, AnalyticsControlType, AnalyticsActionType, AnalyticsFunctionalityNameSetPin });
            // Gives "pincodesetupwizard.pincontrol.setpin.setpin.finish" on success. Both a
            // mismatch and an incomplete entry produce the ".wrongcombination" suffix.
            analyticsKey += "." + (validated ? AnalyticsLabelFinish : AnalyticsLabelWrongCombination);
            AnalyticsService.Send(analyticsKey);
            if (validated)
            {
                // Raised only after a successful store. A failure leaves the step open with both
                // fields cleared.
                RaiseIsFinished();
            }
        }
        #endregion

        #region Translated labels
        public string TranslatedTitleLabel { get => mTitleLabel; private set { mTitleLabel = value; RaisePropertyChanged(() => TranslatedTitleLabel); } }

        /// <summary>
        /// The private label texts below are sources that UpdatePincodeLabel copies into
        /// TranslatedPincodeStatusLabel according to the status.
        /// </summary>
        private string TranslatedNewPincodeLabel { get => mNewPincodeLabelText; set { mNewPincodeLabelText = value; RaisePropertyChanged(() => TranslatedNewPincodeLabel); } }
        private string TranslatedRepeatPincodeLabel { get => mRepeatPincodeLabelText; set { mRepeatPincodeLabelText = value; RaisePropertyChanged(() => TranslatedRepeatPincodeLabel); } }

        private string TranslatedFillBothPinsMessage { get => mFillBothPinsMessage; set { mFillBothPinsMessage = value; RaisePropertyChanged(() => TranslatedFillBothPinsMessage); } }
        private string TranslatedPincodesNotMatchingMessage { get => mPincodesNotMatchingMessage; set { mPincodesNotMatchingMessage = value; RaisePropertyChanged(() => TranslatedPincodesNotMatchingMessage); } }

        // Dynamic label according to status & translations
        public string TranslatedPincodeStatusLabel { get => mPincodeStatusLabel; private set { mPincodeStatusLabel = value; RaisePropertyChanged(() => TranslatedPincodeStatusLabel); } }
        #endregion

        #region Pincode Entry Handler

        /// <summary>
        /// Every set reruns UpdateCompletion. This includes the resets in ValidateAndSavePin, so
        /// clearing the fields re-enters the completion check.
        /// </summary>
        public string FirstPincode { get => mFirstPincode; set { mFirstPincode = value; RaisePropertyChanged(() => FirstPincode); UpdateCompletion(); } }
        public string SecondPincode { get => mSecondPincode; set { mSecondPincode = value; RaisePropertyChanged(() => SecondPincode); UpdateCompletion(); } }


        private void UpdateCompletion()
        {
            var firstValid = UserService.IsValidPincode(FirstPincode);
            var secondValid = UserService.IsValidPincode(SecondPincode);

            // A valid first PIN with an incomplete second shows the repeat prompt. After an error
            // the error label stays visible until the first PIN is valid again.
            if (firstValid && !secondValid)
            {
                PincodeStatus = PincodeSetupStatus.Second;
            }

            // Executes Next without awaiting it, so entering a valid second PIN submits the step
            // with no extra tap.
            var submitAlert = firstValid && secondValid;
            if (submitAlert)
            {
                Next.Execute();
            }
        }

        private PincodeSetupStatus _pincodeStatus = PincodeSetupStatus.First;
        /// <summary>
        /// The setter refreshes TranslatedPincodeStatusLabel, so status changes must go through
        /// this property.
        /// </summary>
        private PincodeSetupStatus PincodeStatus { get => _pincodeStatus;
            set { _pincodeStatus = value;
                UpdatePincodeLabel(); }
        }

        private void UpdatePincodeLabel()
        {
            // Update labels depending on status
            switch (PincodeStatus)
            {
                // The label takes a copy of the current text, so it must be recomputed whenever
                // these source texts change.
                case PincodeSetupStatus.First:
                    TranslatedPincodeStatusLabel = TranslatedNewPincodeLabel;
                    break;
                case PincodeSetupStatus.Second:
                    TranslatedPincodeStatusLabel = TranslatedRepeatPincodeLabel;
                    break;
                case PincodeSetupStatus.NoMatch:
                    TranslatedPincodeStatusLabel = TranslatedPincodesNotMatchingMessage;
                    break;
                case PincodeSetupStatus.Incomplete:
                    TranslatedPincodeStatusLabel = TranslatedFillBothPinsMessage;
                    break;
            }
        }
        #endregion

        #region Language change and translations
        /// <summary>
        /// Raised when the language is changed from the app settings
        /// </summary>
        /// <param name="newLanguage"></param>
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            LoadTranslations();
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the await. The error texts and the
        /// label refresh therefore arrive after Prepare has returned, and callers cannot observe
        /// exceptions from it.
        /// </summary>
        public async void LoadTranslations()
        {
            TranslatedTitleLabel = Text.Get(TranslationKeyTitle, TextType.Default);
            TranslatedNewPincodeLabel = Text.Get(TranslationKeyChoosePin, TextType.Default);
            TranslatedRepeatPincodeLabel = Text.Get(TranslationKeyRepeatPin, TextType.Default);


            bool isFingerprintAvailable = await CheckFingerPrintAvailable();


            // Both error texts use the same key, so Incomplete and NoMatch show identical wording.
            TranslatedFillBothPinsMessage = Text.Get(TranslationKeyError, TextType.Default);
            TranslatedPincodesNotMatchingMessage = Text.Get(TranslationKeyError, TextType.Default);
            // Needed after all texts are set, because the status label holds a copy and would
            // otherwise keep the old language.
            UpdatePincodeLabel();
        }

        #endregion
        #region Save stuff
        /// <summary>
        /// Validates that the two pincodes are equal. If everything is in order
        /// the pincodes are stored and the wizard will proceed to the next step.
        /// </summary>
        private async Task<bool> ValidateAndSavePin()
        {
            // Assumes success, and either failure branch clears the flag. The flag is set before
            // any await, so IsValid reflects this attempt right away.
            mIsValid = true;
            var errorMessage = string.Empty;

            // Check if both pincodes are valid
            if (UserService.IsValidPincode(FirstPincode) && UserService.IsValidPincode(SecondPincode))
            {
                // Ordinal comparison of two format-valid PINs. Any difference, for example "1234"
                // and "1243", gives NoMatch.
                if (!FirstPincode.Equals(SecondPincode))
                {
                    // If the pincodes do not match then set error message and invalidate wizard step
                    errorMessage = TranslatedPincodesNotMatchingMessage;
                    PincodeStatus = PincodeSetupStatus.NoMatch;
                    mIsValid = false;
                }
            }
            else
            {
                PincodeStatus = PincodeSetupStatus.Incomplete;
                mIsValid = false;
            }

            // A failure clears both fields, so the user re-enters both PINs, and then notifies
            // listeners.
            if (!mIsValid)
            {
                // Reset pincodes
                FirstPincode =  string.Empty;
                SecondPincode =  string.Empty;

                RaiseValidationError();
            }
            else
            {
                // PassCode is valid, save it!
                await SavePins();
            }

            // Returns the flag so ValidateAndProceed can choose the analytics label and decide
            // whether to finish.
            return mIsValid;
        }

        private async Task SavePins()
        {
            // Stores FirstPincode. It is used only after the equality check, so it equals
            // SecondPincode here.
            await UserService.StorePincodeAsync(FirstPincode);
        }
        #endregion

        public event EventHandler ValidationError;

        protected virtual void RaiseValidationError()
        {
            ValidationError?.Invoke(this, new EventArgs());
        }
    }
}
