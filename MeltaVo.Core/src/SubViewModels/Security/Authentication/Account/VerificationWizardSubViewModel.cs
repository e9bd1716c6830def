/*
 * Drives a re-verification step for a user who is already registered, where the user re-enters the
 * password for a prefilled username or drops the account entirely. The navigation parameter fed to
 * Prepare picks a view type, and the ViewType and IsPincodeBlocked setters each re-run
 * LoadTranslations so the title and body follow that state. Initialize then loads the registered
 * username, the pincode-blocked flag and the profile picture from the user services. The Next
 * command checks the password through AccountService.VerifyAccountAsync and lets the base class
 * route the status. The ReRegister command shows a confirm dialog whose choices unregister the
 * user, or only log analytics.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.ViewModels.SetupWizard;
using System;

namespace MeltaVo.Core.SubViewModels.Security.Authentication.Account
{
    /// <summary>
    /// Re-verification step for a user who is already registered. The username is prefilled, and
    /// the user may instead drop the account and start over.
    /// </summary>
    [AllowedUserRole(UserRole.LoggedIn)]
    public class VerificationWizardSubViewModel : AccountBasedAuthenticationWizardSubViewModel, IMvxViewModel<string>
    {
        /// <summary>
        /// This is also returned from GetAnalyticsComponentName, so the base login key on this step
        /// reads "verificationwizard.button.login.click".
        /// </summary>
        public const string AnalyticsComponentName = "verificationwizard";
        /// <summary>
        /// These build the key of the re-register button itself,
        /// "verificationwizard.button.loginotheraccount.click".
        /// </summary>
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionTypeButton = "click";

        /// <summary>
        /// These build the keys for the re-register dialog, such as
        /// "verificationwizard.slidingalert.loginotheraccount.no" when the second option is picked.
        /// </summary>
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        private const string AnalyticsActionTypeSlidingAlertYes = "yes";
        private const string AnalyticsActionTypeSlidingAlertNo = "no";
        private const string AnalyticsActionTypeSlidingAlertCancel = "cancel";

        private const string AnalyticsFunctionalityNameLoginOtherAccount = "loginotheraccount";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public const string ParamViewType = "viewType";
        /// <summary>
        /// These are the only two values that Prepare accepts as they are.
        /// </summary>
        public const string ViewTypeTokenExpired = "TokenExpired";
        public const string ViewTypeResetPincode = "ResetPincode";

        private const string TranslationKeyLoginOtherAccountPopupTitle = "verification.reregister.popup.title";
        private const string TranslationKeyLoginOtherAccountPopupConfirm = "verification.reregister.popup.confirm.text";
        private const string TranslationKeyLoginOtherAccountPopupCancel = "actions.cancel.button.text";
        private const string TranslationKeyLoginOtherAccountPopupBody = "verification.reregister.popup.message";
        private const string TranslationKeyTitleTokenExpired = "verification.tokenexpired.title";
        private const string TranslationKeyTitleChangePincode = "verification.changepincode.title";
        private const string TranslationKeyTitlePincodeBlocked = "verification.pincodeblocked.title";
        private const string TranslationKeyBodyTokenExpired = "verification.tokenexpired.body";
        private const string TranslationKeyBodyChangePincode = "verification.changepincode.body";
        private const string TranslationKeyBodyPincodeBlocked = "verification.pincodeblocked.body";
        private const string TranslationKeyLoginOtherAccountButton = "verification.reregister.button.title";
        private const string TranslationKeyProceedButton = "verification.proceed.button";

        /// <summary>
        /// Passing true makes the base validation route WrongCredentials to
        /// HandleVerificationCredentialsError, which this class does not override, instead of to
        /// its final generic branch.
        /// </summary>
        public VerificationWizardSubViewModel() : base(true)
        {

        }

        /// <summary>
        /// MvvmCross fills this property through injection. NavigateToHome relies on it to report
        /// the unregistration and to open the main view.
        /// </summary>
        [MvxInject]
        public ISecuredNavigator SecuredNavigator { get; set; }

        #region DataBindings

        /// <summary>
        /// This holds the decoded bytes of the profile's Base64 ImageData. It stays null when the
        /// profile has no image.
        /// </summary>
        private byte[] mProfilePictureData;

        private string mName = string.Empty;
        private string mOtherAccountText;
        private bool mHasProfilePicture = false;

        private string mBodyText = string.Empty;
        private string mTitleText = string.Empty;

        /// <summary>
        /// This starts empty and changes only through the ViewType setter, which Prepare calls.
        /// </summary>
        private string mViewType = string.Empty;
        private IMvxCommand mReRegisterCommand;

        public override async Task Initialize()
        {
            // Order matters: the username is set first, and setting IsPincodeBlocked then reloads
            // translations. The button state is re-evaluated last, because a prefilled Username
            // alone does not enable it.
            await base.Initialize();
            await SetUsernameAsync();
            await SetPincodeBlockedAsync();
            // When no profile is available the picture is left unset, so HasProfilePicture stays
            // false.
            var correctProfile = UserProfileService.CurrentUserProfile();
            if (correctProfile != null)
            {
                UpdateProfilePicture(correctProfile);
            }
            UpdateProceedButtonState();
        }

        /// <summary>
        /// This implements IMvxViewModel&lt;string&gt;, and it receives the navigation parameter as
        /// the view type.
        /// </summary>
        public void Prepare(string viewType)
        {
            // Matching is ordinal and case-sensitive. Any other value, including null, empty or
            // "tokenexpired", falls back to ResetPincode.
            if (!string.IsNullOrEmpty(viewType) &&
                (viewType.Equals(ViewTypeTokenExpired) || viewType.Equals(ViewTypeResetPincode)))
            { 
                ViewType = viewType;
            }
            else
            {
                ViewType = ViewTypeResetPincode;
            }
        }

        public string ViewType
        {
            get => mViewType;
            set
            {
                mViewType = value;
                // Setting this re-runs LoadTranslations so the title and body match the new type.
                // Until this is set, mViewType is empty and neither branch there applies.
                LoadTranslations();
            }
        }

        private bool mPincodeBlocked;

        /// <summary>
        /// This is private and set only by SetPincodeBlockedAsync. On the ResetPincode view it
        /// switches the title and body to the blocked texts.
        /// </summary>
        private bool IsPincodeBlocked
        {
            get => mPincodeBlocked;
            set
            {
                mPincodeBlocked = value;
                LoadTranslations();
            }
        }

        private async Task SetUsernameAsync()
        {
            // When no registered user is returned, Username stays empty and the proceed button
            // stays disabled.
            var user = await UserService.GetRegisteredUserAsync();
            if (user != null)
            {
                Username = user.Username;
            }
        }

        private async Task SetPincodeBlockedAsync()
        {
            IsPincodeBlocked = await UserService.IsPincodeBlocked();
        }

        private void UpdateProfilePicture(UserProfile userProfile)
        {
            if (userProfile != null && !string.IsNullOrEmpty(userProfile.ImageData))
            {
                // Invalid Base64 throws FormatException, which propagates out of Initialize.
                ProfilePictureData = Convert.FromBase64String(userProfile.ImageData);
            }
            // This recomputes the flag from ImageData. With empty ImageData the flag is false, and
            // any earlier picture bytes are left in place.
            HasProfilePicture = !string.IsNullOrEmpty(userProfile.ImageData);
        }

        public IMvxCommand ReRegister
        {
            get
            {
                // The command is created lazily and reused. It runs synchronously because
                // UnregisterClicked only logs and opens the dialog.
                return mReRegisterCommand ?? (mReRegisterCommand = new MvxCommand(UnregisterClicked));
            }
        }

        public string ReRegisterText
        {
            get => mOtherAccountText;
            private set
            {
                mOtherAccountText = value;
                RaisePropertyChanged(() => ReRegisterText);
            }
        }

        public byte[] ProfilePictureData
        {
            get => mProfilePictureData;
            private set
            {
                mProfilePictureData = value;
                // Assigning here also sets HasProfilePicture, so any picture change keeps the flag
                // in sync.
                HasProfilePicture = value != null;
                RaisePropertyChanged(() => ProfilePictureData);
            }
        }

        public bool HasProfilePicture
        {
            get => mHasProfilePicture;
            private set
            {
                mHasProfilePicture = value;
                RaisePropertyChanged(() => HasProfilePicture);
            }
        }

        public string TranslatedBodyText
        {
            get => mBodyText;
            private set
            {
                mBodyText = value;
                RaisePropertyChanged(() => TranslatedBodyText);
            }
        }

        private void UnregisterClicked()
        {
            // The first option shows the confirm text and runs HandleUnregister. The second shows
            // the cancel text and only logs "no". Dismissing the dialog logs "cancel".
            MessageOption cancelOption = new MessageOption(Text.Get(TranslationKeyLoginOtherAccountPopupConfirm), HandleUnregister);
            MessageOption proceedOption = new MessageOption(Text.Get(TranslationKeyLoginOtherAccountPopupCancel), HandleCancelUnregister);

            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNameLoginOtherAccount, AnalyticsActionTypeButton);
            AnalyticsService.Send(analyticsKey);

            // The last argument runs when the dialog is closed without picking either option.
            AppInteraction.ShowActionBox(Text.Get(TranslationKeyLoginOtherAccountPopupTitle), Text.Get(TranslationKeyLoginOtherAccountPopupBody), cancelOption, proceedOption, HandleCloseSlidingAlert);
        }

        private Task HandleCancelUnregister()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityNameLoginOtherAccount, AnalyticsActionTypeSlidingAlertNo);
            AnalyticsService.Send(analyticsKey);
            return Task.CompletedTask;
        }

        private Task HandleCloseSlidingAlert()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityNameLoginOtherAccount, AnalyticsActionTypeSlidingAlertCancel);
            AnalyticsService.Send(analyticsKey);
            return Task.CompletedTask;
        }

        private async Task HandleUnregister()
        {
            // The loader and loading state are turned on before the service call. Each of the two
            // callbacks turns both off again.
            LoadingManager.ShowOverlayLoader();
            ToggleLoadingState(true);
            // The loader stays visible until NavigateToHome or HandleError hides it.
            await UserService.UnregisterUserAsync(NavigateToHome, HandleError);
        }

        private async Task NavigateToHome()
        {
            // Both success and failure log the "yes" action. Example:
            // "verificationwizard.slidingalert.loginotheraccount.yes"; on failure the status name
            // is added as the override label.
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityNameLoginOtherAccount, AnalyticsActionTypeSlidingAlertYes);
            AnalyticsService.Send(analyticsKey);

            ToggleLoadingState(false);
            LoadingManager.HideOverlayLoader();
            // The navigator is told about the unregistration before this step closes and
            // MainViewModel is opened on a clean stack.
            SecuredNavigator.OnUserUnregistered();
            await MvxNavigationService.Close(this);
            await SecuredNavigator.NavigateToCleanViewModel<MainViewModel>();
        }

        /// <summary>
        /// A failed unregister still logs the "yes" action, with the status name as the override
        /// label. The loader is hidden before the error is shown, and the user stays on this step.
        /// </summary>
        private async Task HandleError(ServiceStatus status)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityNameLoginOtherAccount, AnalyticsActionTypeSlidingAlertYes);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { "override.label", status.ToString() } });

            ToggleLoadingState(false);
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        protected override async Task<ServiceStatus> DoValidate()
        {
            // The returned status goes back to the base validation, which logs it and either
            // finishes the step or handles the failure.
            return await AccountService.VerifyAccountAsync(Username, Password);
        }

        public override void LoadTranslations()
        {
            base.LoadTranslations();
            // An empty mViewType matches neither branch. In that case only the proceed and
            // re-register texts are updated.
            if (mViewType.Equals(ViewTypeTokenExpired))
            {
                // If no profile exists, GetFirstName returns null, and string.Format substitutes
                // an empty string.
                TranslatedTitleText = string.Format(Text.Get(TranslationKeyTitleTokenExpired), GetFirstName());
                TranslatedBodyText = Text.Get(TranslationKeyBodyTokenExpired);
            }
            else if (mViewType.Equals(ViewTypeResetPincode))
            {
                // The blocked texts are shown only once IsPincodeBlocked is true. Before
                // SetPincodeBlockedAsync finishes, the ResetPincode view shows the change-pincode
                // title and body.
                TranslatedTitleText = IsPincodeBlocked ? Text.Get(TranslationKeyTitlePincodeBlocked) : Text.Get(TranslationKeyTitleChangePincode);
                TranslatedBodyText = IsPincodeBlocked ? Text.Get(TranslationKeyBodyPincodeBlocked) : Text.Get(TranslationKeyBodyChangePincode);
            }
            // These two texts do not depend on the view type, so they are set on every call.
            TranslatedProceedButtonText = Text.Get(TranslationKeyProceedButton);
            ReRegisterText = Text.Get(TranslationKeyLoginOtherAccountButton);
        }

        /// <summary>
        /// The current profile is read again on each call, so the token-expired title reflects the
        /// profile at the time translations are loaded.
        /// </summary>
        private string GetFirstName()
        {
            var userProfile = UserProfileService.CurrentUserProfile();
            return userProfile?.GetDisplayName(true);
        }

        /// <summary>
        /// This is false until ViewType is set to exactly "TokenExpired". With the empty initial
        /// value, and after a fallback to ResetPincode, it stays false.
        /// </summary>
        public bool IsTokenExpired
        { 
            get => mViewType.Equals(ViewTypeTokenExpired); 
        }

        #endregion
    }
}
