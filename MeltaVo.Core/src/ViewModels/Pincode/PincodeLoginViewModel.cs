/*
 * Drives the pincode login screen, where a signed-in user unlocks the app by pincode or by
 * fingerprint or face recognition. Prepare() picks labels by face-recognition support, and
 * Prepare(param) stores the onward NavigationObject and, when the pincode is blocked, goes
 * straight to the reset flow. A submitted pincode goes to UserService.LoginAsync: a valid result
 * leads to Continue, an invalid one updates the label, and a blocked one starts the reset. The
 * biometric command shows the platform dialog under a CancellationTokenSource held in a field, and
 * on success logs in and calls Continue. Both Continue and the reset navigation forward the same
 * stored NavigationObject and then raise NavigatedToAnotherPage.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MileFen.Core.Utils;
using MeltaVo.Core.Model.Analytics;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using MeltaVo.Core.Code.Common.Services.Text;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.ViewModels.Pincode
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class PincodeLoginViewModel : BaseViewModel, IMvxViewModel<PincodeLoginNavParams>
    {
        /// <summary>
        /// Analytics keys join these parts with "." in the order component, control, functionality,
        /// action, e.g. "pincodelogin.button.forgotpin.click" for the forgot-pin button.
        /// </summary>
        public const string AnalyticsComponentName = "pincodelogin";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionTypeButton = "click";
        private const string AnalyticsControlTypeFinger = "finger";
        private const string AnalyticsActionTypeFinger = "press";
        private const string AnalyticsControlTypePinControl = "pincontrol";
        private const string AnalyticsActionTypePinControl = "setpin";
        private const string AnalyticsFunctionalityNameLogin = "login";
        private const string AnalyticsFunctionalityNameFingerprint = "fingerprint";
        private const string AnalyticsFunctionalityNameForgotPin = "forgotpin";
        private const string AnalyticsFunctionalitySupportsFaceId = "supportsfaceid";

        /// <summary>
        /// The second- and third-attempt label keys are chosen by mFirstTry after an invalid
        /// pincode.
        /// </summary>
        private const string TranslationKeyTitle = "pincode.login.title.label.message";
        private const string TranslationKeyInitialPincodeLabel = "pincode.login.label.message";
        private const string TranslationKeySecondAttemptPincodeLabel = "pincode.login.invalid.first";
        private const string TranslationKeyThirdAttemptPincodeLabel = "pincode.login.invalid.second";
        private const string TranslationKeyNewPinButton = "pincode.login.changepincode.message";
        private const string TranslationKeyFingerprintButton = "pincode.login.fingerprint.button";
        private const string TranslationKeyFaceIdButton = "pincode.login.faceid.button";
        private const string TranslationKeyAndroidDialogTitle = "touchid.dialog.title";
        private const string TranslationKeyAndroidDialogExplanation = "touchid.dialog.explanation";
        private const string TranslationKeyAndroidDialogErrorTitle = "touchid.dialog.tryagain";
        private const string TranslationKeyAndroidDialogStatusTouch = "touchid.dialog.status.touch";
        private const string TranslationKeyAndroidDialogStatusSuccess = "touchid.dialog.status.success";
        private const string TranslationKeyAndroidDialogStatusError = "touchid.dialog.status.error";
        private const string TranslationKeyAndroidDialogCancelButton = "touchid.dialog.cancel";
        private const string TranslationKeyIosDialogExplanationFaceId = "pincode.login.faceid.message";
        private const string TranslationKeyIosDialogExplanationFingerPrint = "pincode.login.fingerprint.message";
        private const string TranslationKeyIosDialogCancelButton = "actions.cancel.button.text";
        private const string TranslationKeyFingerprintLimitExceeded = "fingerprint.login.retrylimitexceeded";

        /// <summary>
        /// These expression-bodied properties look up the translation on every read, so they follow
        /// the current text service.
        /// </summary>
        public string TranslatedSetNewPinLabel => Text.Get(TranslationKeyNewPinButton);
        public string AndroidFingerprintDialogNormalTitle => Text.Get(TranslationKeyAndroidDialogTitle);
        public string AndroidFingerprintDialogExplanation => Text.Get(TranslationKeyAndroidDialogExplanation);
        public string AndroidFingerprintDialogCancelButton => Text.Get(TranslationKeyAndroidDialogCancelButton);
        public string AndroidFingerprintDialogTryAgainTitle => Text.Get(TranslationKeyAndroidDialogErrorTitle);
        public string AndroidFingerprintDialogStatusTextTouch => Text.Get(TranslationKeyAndroidDialogStatusTouch);
        public string AndroidFingerprintDialogStatusTextSuccess => Text.Get(TranslationKeyAndroidDialogStatusSuccess);
        public string AndroidFingerprintDialogStatusTextError => Text.Get(TranslationKeyAndroidDialogStatusError);
        /// <summary>
        /// Set once in Prepare to the face-recognition or fingerprint button text.
        /// </summary>
        public string FingerprintButtonText { get; private set; }
        /// <summary>
        /// Used as the reason text of the biometric dialog request built in
        /// ExecuteAuthenticateWithFingerprintCommand.
        /// </summary>
        public string AlternativeAuthenticationTypeText { get; set; }

        /// <summary>
        /// Invoked by RaiseNavigated after navigation to the main screen or the reset screen has
        /// been awaited.
        /// </summary>
        public EventHandler NavigatedToAnotherPage;
        /// <summary>
        /// Raised after an invalid pincode, once the entry and label have been updated.
        /// </summary>
        public event EventHandler ValidationError;
        /// <summary>
        /// Raised on the main thread whenever a biometric attempt ends without logging in, except
        /// in the too-many-attempts branch, which shows a toast instead.
        /// </summary>
        public event EventHandler FingerprintAuthenticationCancelled;


        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }

        [MvxInject]
        public IVersionService VersionService { get; set; }

        /// <summary>
        /// One source per biometric attempt; a new attempt cancels and replaces it, and both the
        /// attempt's finally block and ViewDestroy dispose and clear it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Copied from the navigation params; while true, the biometric command cancels at once.
        /// </summary>
        private bool mPincodeBlocked;
        /// <summary>
        /// Read once in Prepare; it picks the button and dialog texts and adds a suffix to the
        /// biometric analytics label.
        /// </summary>
        private bool supportsFaceId;
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        /// <summary>
        /// Device face-recognition support decides which pair of texts is shown, and the entry
        /// label starts at the first-attempt message.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            supportsFaceId = DeviceInfoService.DoesSupportFaceRecognition;

            PincodeEntryLabel = Text.Get(TranslationKeyInitialPincodeLabel);

            if (supportsFaceId)
            {
                FingerprintButtonText = Text.Get(TranslationKeyFaceIdButton);
                AlternativeAuthenticationTypeText = Text.Get(TranslationKeyIosDialogExplanationFaceId);
            }
            else
            {
                FingerprintButtonText = Text.Get(TranslationKeyFingerprintButton);
                AlternativeAuthenticationTypeText = Text.Get(TranslationKeyIosDialogExplanationFingerPrint);
            }
        }

        /// <summary>
        /// The param must not be null, since GetNavigateObject is called on it directly; the stored
        /// object stays null when both its values are empty.
        /// </summary>
        public async void Prepare(PincodeLoginNavParams param)
        {
            mNavigationObject = param.GetNavigateObject();

            mPincodeBlocked = param.PincodeBlocked;
            if (mPincodeBlocked)
            {
                // On a blocked pincode the reset starts one second after Prepare, without waiting
                // for user input.
                await Task.Delay(TimeSpan.FromSeconds(1));
                await StartPincodeResetByAccountVerification();
            }
        }

        /// <summary>
        /// Disposing here cancels nothing by itself; a running attempt still completes, and its
        /// finally block tolerates the cleared field.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;
        }

        public override string ScreenTitle => string.Empty;
        public string TitleText
        {
            get
            {
                // When there is no current profile the name is null, and string.Format inserts an
                // empty string in its place.
                return string.Format(Text.Get(TranslationKeyTitle), GetFirstName());
            }
        }

        private string GetFirstName()
        {
            UserProfile userProfile = UserProfileService.CurrentUserProfile();

            return userProfile?.GetDisplayName(true);
        }

        private string mSubmittedPincode = string.Empty;

        public string PincodeEntryLabel
        {
            get => mPincodeEntryLabel;
            set
            {
                mPincodeEntryLabel = value;
                // Raised on every set, also when the value is unchanged.
                RaisePropertyChanged(() => PincodeEntryLabel);
            }
        }

        /// <summary>
        /// Bound to the pincode entry; cleared after an invalid attempt and before each biometric
        /// attempt.
        /// </summary>
        public string SubmittedPincode
        {
            get => mSubmittedPincode;
            set
            {
                mSubmittedPincode = value;
                RaisePropertyChanged(() => SubmittedPincode);
            }
        }

        protected virtual void RaiseValidationError()
        {
            ValidationError?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Marshalled to the main thread because it is raised from the async biometric path, which
        /// can resume off the UI thread.
        /// </summary>
        protected virtual void RaiseFingerprintAuthenticationCancelled()
        {
            ThreadHelper.InvokeOnMainThread(() =>
            {
                FingerprintAuthenticationCancelled?.Invoke(this, new EventArgs());
            });
        }

        private IMvxAsyncCommand mNewPinCommand;
        /// <summary>
        /// The command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public IMvxAsyncCommand SetNewPin => mNewPinCommand ?? (mNewPinCommand = new MvxAsyncCommand(DoSetNewPin));
        /// <summary>
        /// Sends the forgot-pin click analytics key, then runs the same reset flow as a blocked
        /// pincode.
        /// </summary>
        private async Task DoSetNewPin()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                AnalyticsFunctionalityNameForgotPin, AnalyticsActionTypeButton);
            AnalyticsService.Send(analyticsKey);

            await StartPincodeResetByAccountVerification();
        }

        private IMvxCommand mSubmitPincodeCommand;
        public IMvxCommand SubmitPinCommand => mSubmitPincodeCommand ?? (mSubmitPincodeCommand = new MvxAsyncCommand(ExecuteSubmitPinCommand));

        /// <summary>
        /// Navigates to a clean MainViewModel with the stored NavigationObject, so it is used by
        /// both the pincode and biometric success paths, and raises NavigatedToAnotherPage only
        /// after navigation returns.
        /// </summary>
        private async Task Continue()
        {
            await DependencyUtils.Resolve<ISecuredNavigator>()
                                 .NavigateToCleanViewModel<Main.MainViewModel, NavigationObject>(mNavigationObject);
            RaiseNavigated();
        }

        /// <summary>
        /// The submitted pincode is verified first; the result is then logged to analytics and
        /// decides the next step.
        /// </summary>
        private async Task ExecuteSubmitPinCommand()
        {
            PincodeVerifyStatus result = await UserService.LoginAsync(SubmittedPincode);

            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypePinControl,
                AnalyticsFunctionalityNameLogin, AnalyticsActionTypePinControl);
           // The label override is the status name, e.g. "PincodeValid" or "PincodeInvalid".
           AnalyticsService.Send(analyticsKey,
                new AnalyticsOverrideDictionary { { "override.label", result.ToString() } });

            switch (result)
            {
                case PincodeVerifyStatus.PincodeValid:
                    await Continue();
                    break;

                case PincodeVerifyStatus.PincodeInvalid:
                    {
                        // Clearing the entry lets the user type a fresh pincode.
                        SubmittedPincode = string.Empty;

                        // The first failure shows the second-attempt text and every later failure
                        // shows the third-attempt text; mFirstTry is only ever set back to true by
                        // construction.
                        PincodeEntryLabel = (mFirstTry) ? Text.Get(TranslationKeySecondAttemptPincodeLabel) : Text.Get(TranslationKeyThirdAttemptPincodeLabel);
                        mFirstTry = false;

                        RaiseValidationError();
                        break;
                    }
                // Both blocked outcomes start the reset flow; any status not listed falls through
                // the switch with no action.
                case PincodeVerifyStatus.PincodeBlocked:
                    await StartPincodeResetByAccountVerification();
                    break;

                case PincodeVerifyStatus.PincodeInvalidAndBlocked:
                    await StartPincodeResetByAccountVerification();
                    break;
            }
        }

        /// <summary>
        /// OnPincodeReset is raised before navigating so listeners can react first; the stored
        /// NavigationObject is passed on so the reset screen can later forward it to the main
        /// screen.
        /// </summary>
        private async Task StartPincodeResetByAccountVerification()
        {
            RaiseOnPincodeReset();
            await MvxNavigationService.Navigate<PincodeResetViewModel, NavigationObject>(mNavigationObject);
            RaiseNavigated();
        }

        /// <summary>
        /// Raised with null event args after a successful biometric login, before navigation.
        /// </summary>
        public event EventHandler OnFingerprintMatch;

        /// <summary>
        /// Set false when the availability check fails and true once both the check and the user's
        /// Touch ID setting pass.
        /// </summary>
        public bool IsFingerprintAvailable
        {
            get => mIsFingerprintAvailable;
            private set
            {
                mIsFingerprintAvailable = value;
                RaisePropertyChanged(() => IsFingerprintAvailable);
            }
        }

        public event EventHandler OnPincodeReset;
        private void RaiseOnPincodeReset()
        {
            OnPincodeReset?.Invoke(this, new EventArgs());
        }
        private void RaiseNavigated()
        {
            NavigatedToAnotherPage?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Target forwarded to the main screen or reset screen; null when no target was given.
        /// </summary>
        private NavigationObject mNavigationObject = null;
        private IMvxAsyncCommand<bool> mAuthenticateWithFingerprintCommand;
        private IMvxCommand mCancelAuthenticateWithFingerprintCommand;
        private IMvxCommand mFingerprintAuthenticationFailCommand;
        private bool mIsFingerprintAvailable;
        private string mPincodeEntryLabel = string.Empty;
        /// <summary>
        /// True until the first invalid pincode, then false for the rest of this view model's life.
        /// </summary>
        private bool mFirstTry = true;

        /// <summary>
        /// The bool argument marks whether the user pressed the button, which controls the
        /// button-press analytics event.
        /// </summary>
        public IMvxAsyncCommand<bool> AuthenticateWithFingerprintCommand => mAuthenticateWithFingerprintCommand ?? (mAuthenticateWithFingerprintCommand = new MvxAsyncCommand<bool>(ExecuteAuthenticateWithFingerprintCommand));
        public IMvxCommand CancelAuthenticateWithFingerprintCommand => mCancelAuthenticateWithFingerprintCommand ?? (mCancelAuthenticateWithFingerprintCommand = new MvxCommand(ExecuteCancelAuthenticateWithFingerprint));
        public IMvxCommand FingerprintAuthenticationFailCommand => mFingerprintAuthenticationFailCommand ?? (mFingerprintAuthenticationFailCommand = new MvxCommand(ExecuteFingerpintAuthenticationFailCommand));

        /// <summary>
        /// Sends "pincodelogin.finger.login.press" without a label override.
        /// </summary>
        private void ExecuteFingerpintAuthenticationFailCommand()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeFinger,
                AnalyticsFunctionalityNameLogin, AnalyticsActionTypeFinger);
            AnalyticsService.Send(analyticsKey);
        }

        /// <summary>
        /// Cancels the running dialog through its token; does nothing when no attempt is active.
        /// </summary>
        private void ExecuteCancelAuthenticateWithFingerprint()
        {
            cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Runs one biometric attempt: guards and availability checks, the platform dialog,
        /// analytics on its result, then login, a warning toast or a cancel event.
        /// </summary>
        private async Task ExecuteAuthenticateWithFingerprintCommand(bool triggeredByUser)
        {
            if (mPincodeBlocked)
            {
                RaiseFingerprintAuthenticationCancelled();
                return;
            }

            //Cancel fingerprint attemp running on subsequent call
            if (cancellationTokenSource != null)
            {
                // A repeated call cancels the earlier dialog before starting its own, so only one
                // attempt holds the token source.
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }

            //Create cancellationTokenSource
            cancellationTokenSource = new CancellationTokenSource();

            //Cache Services to ensure execution even view is destroyed
            ISecuredNavigator secureNavigator = DependencyUtils.Resolve<ISecuredNavigator>();
            // Services are resolved into locals so the attempt can finish with them after the view
            // is destroyed.
            IUserSettingService userSettingService = DependencyUtils.Resolve<IUserSettingService>();
            ITextService textService = DependencyUtils.Resolve<ITextService>();
            IUserService userService = DependencyUtils.Resolve<IUserService>();
            IAppInteraction appInteraction = DependencyUtils.Resolve<IAppInteraction>();

            // Any partly typed pincode is discarded before the dialog appears.
            SubmittedPincode = string.Empty;

            try
            {
                // Without text or user services the attempt ends as cancelled.
                if (textService == null || userService == null)
                {
                    RaiseFingerprintAuthenticationCancelled();
                    return;
                }

                // When the device check fails, the availability flag turns false so the view can
                // hide biometric options.
                if (!await CheckFingerPrintAvailable())
                {
                    IsFingerprintAvailable = false;
                    RaiseFingerprintAuthenticationCancelled();
                    return;
                }

                // The user's Touch ID setting must be on; otherwise the attempt ends as cancelled.
                var usesTouchID = await userSettingService?.GetSettingForTouchId();
                if (!usesTouchID)
                {
                    RaiseFingerprintAuthenticationCancelled();
                    return;
                }

                IsFingerprintAvailable = true;

                //Track press of fingerprint button
                if (triggeredByUser)
                {
                    string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                    AnalyticsFunctionalityNameFingerprint, AnalyticsActionTypeButton);
                    // Only counts button presses, not attempts started by the view itself.
                    AnalyticsService?.Send(analyticsKey);
                }

                // Disable the "Show overlay" while showing the faceId / fingerprint dialog because of some glitches in iOS
                if (secureNavigator != null)
                {
                    // Turned off for the dialog's duration and turned back on in the finally
                    // block.
                    secureNavigator.HideScreenWhenInActive = false;
                }

                //Show face id / fingerprint dialog
                var authConfig = new AuthenticationRequestConfiguration(AlternativeAuthenticationTypeText)
                {
                    CancelTitle = textService.Get(TranslationKeyIosDialogCancelButton),
                    FallbackTitle = ""
                };
                // Awaits the dialog; cancelling the token through the cancel command or a new
                // attempt ends it.
                FingerprintAuthenticationResult result = await CrossFingerprint.Current.AuthenticateAsync(authConfig, cancellationTokenSource.Token);

                //Track result of fingerprint authentication 
                if (result != null && result.Status != FingerprintAuthenticationResultStatus.Canceled)
                {
                    // User cancellations send no analytics; other results send
                    // "pincodelogin.finger.login.press" labelled with the status name, plus
                    // ".supportsfaceid" on face-recognition devices.
                    string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeFinger,
                    AnalyticsFunctionalityNameLogin, AnalyticsActionTypeFinger);
                    string labelOverride = result.Status.ToString();

                    if (supportsFaceId)
                    {
                        labelOverride += "." + AnalyticsFunctionalitySupportsFaceId;
                    }
                    AnalyticsService?.Send(analyticsKey,
                        new AnalyticsOverrideDictionary { { "override.label", labelOverride } });
                }

                if (result != null && result.Authenticated)
                {
                    // Login and navigation run on the main thread.
                    await ThreadHelper.InvokeOnMainThreadAsync(HandleFingerprintAuthenticated);
                }
                else if (result != null && (result.Status == FingerprintAuthenticationResultStatus.TooManyAttempts 
                    || (DependencyUtils.Resolve<IDeviceInfoService>().Platform.Equals("Android") 
                    && result.Status == FingerprintAuthenticationResultStatus.UnknownError)))
                {
                    // Only warn the user when the app is in the foreground
                    if (secureNavigator != null && secureNavigator.IsAppInForeground)
                    {
                        // Reached on TooManyAttempts, or on UnknownError when the platform is
                        // "Android"; this branch raises no cancel event.
                        appInteraction?.PopTextShort(textService.Get(TranslationKeyFingerprintLimitExceeded));
                    }
                }
                else
                {
                    // Every other outcome, including cancellation, failure and a null result, is
                    // reported as cancelled.
                    RaiseFingerprintAuthenticationCancelled();
                }
            }
            catch (Exception exception)
            {
                // Any exception is logged and reported to the view as a cancellation.
                LogTrace.TaggedTrace("PincodeLoginViewModel", "ExecuteAuthenticateWithFingerprintCommand", exception);
                RaiseFingerprintAuthenticationCancelled();
            }
            finally
            {
                // Runs after success, failure or an exception: the token source field is cleared
                // and the overlay is switched back on.
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;

                // Enable the "Show overlay" in any case
                if (secureNavigator != null)
                {
                    secureNavigator.HideScreenWhenInActive = true;
                }
            }
        }

        /// <summary>
        /// Logs in without a pincode, raises OnFingerprintMatch, then goes on through Continue to
        /// the main screen.
        /// </summary>
        private async Task HandleFingerprintAuthenticated()
        {
            var userService = DependencyUtils.Resolve<IUserService>();
            await userService.LoginAsync();
            OnFingerprintMatch?.Invoke(this, null);
            await Continue();
        }
    }
}
