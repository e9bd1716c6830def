/*
 * Drives a confirmation screen shown after account creation, or when the app opens with an
 * activation key. Prepare(string) deserializes the navigation parameter into a username, an
 * activation state and a key, and Initialize uses them to pick a path: ask an already registered
 * user to log out first, activate at once, or show the plain or not-activated confirmation. The
 * IsAccountActivated, IsAccountNotActivatedView and IsRetry setters swap the body texts and
 * recompute which buttons show. The three commands branch on that same state. Service calls report
 * through success and failure callbacks, which hide the overlay loader, send analytics and move
 * the screen to its next state.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Base;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.SetupWizard;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Code.Common.Services.Text;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MeltaVo.Core.ViewModels.Main;

namespace MeltaVo.Core.ViewModels.Account
{
    [AllowedUserRole(UserRole.All)]
    public class AccountCreationConfirmViewModel : BaseViewModel, IMvxViewModel<string>
    {
        /// <summary>
        /// Analytics event keys are built by joining the component name, a control type, a
        /// functionality and an action type with dots, e.g.
        /// "accountcreationconfirm.button.resend.click".
        /// </summary>
        const string AnalyticsControlTypeButton = "button";
        const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        const string AnalyticsActionTypeClick = "click";
        const string AnalyticsFunctionalitySendAgain = "resend";
        const string AnalyticsFunctionalityTryToLogin = "trytologin";
        const string AnalyticsFunctionalityLogin = "login";
        const string AnalyticsFunctionalityLoginAfterFailed = "loginafterfailed";
        const string AnalyticsFunctionalityGoBack = "goback";
        const string AnalyticsFunctionalityLogout = "logout";
        const string AnalyticsFunctionalityCancelLogout = "cancellogout";
        const string AnalyticsFunctionalityCloseLogout = "closelogout";
        const string AnalyticsFunctionalityCancelActivation = "donotactivate";
        const string AnalyticsFunctionalityPrimaryButtonClose = "primarybuttonclose";
        const string AnalyticsFunctionalityActivateAccount = "activateaccount";
        public const string ParamView = "viewState";
        public const string ParamViewAccountActiveted = "accountActivated";
        public const string ParamViewAccountNotActiveted = "accountNotActivated";

        /// <summary>
        /// Raised from the IsAccountActivated setter with the value just assigned, so listeners get
        /// false as well as true.
        /// </summary>
        public event EventHandler<bool> OnAccountActivated;

        /// <summary>
        /// Localization keys; every one is resolved through Text.Get with TextType.Default at the
        /// moment a text is assigned.
        /// </summary>
        const string KeyScreenTitle = "account.creation.confirm.view.title";
        const string KeyBodyTitleDefault = "account.creation.confirm.body.title.message";
        const string KeyBodyDescriptionDefault = "account.creation.confirm.body.description.message";
        const string KeyPrimaryButtonLogin = "account.creation.confirm.button.login";
        const string KeySecondaryButtonRetry = "account.creation.confirm.button.retry.message";
        const string KeyBodyTitleLoggedIn = "account.creation.confirm.body.title.logged.in";
        const string KeyBodyDescriptionLoggedIn = "account.creation.confirm.body.description.logged.in";
        const string KeyPrimaryButtonDontActivate = "account.creation.confirm.button.dont.activate";
        const string KeySecondaryButtonActivate = "account.creation.confirm.button.logout.activate";
        const string KeyBodyTitleNotActivated = "account.creation.confirm.body.title.accountnotactivated.message";
        const string KeyBodyDescriptionNotActivated = "account.creation.confirm.body.description.accountnotactivated.message";
        const string KeyPrimaryButtonResend = "account.creation.confirm.button.resend.message";
        const string KeyBodyTitleRetry = "account.creation.confirm.body.title.retry.message";
        const string KeyBodyDescriptionRetry = "account.creation.confirm.body.description.accountnotactivated.message";
        const string KeySecondaryButtonRetryLogin = "account.creation.confirm.button.retry.login";
        const string KeyPopupResendSuccessTitle = "account.creation.confirm.resendkey.success.title";
        const string KeyPopupResendSuccessBody = "account.creation.confirm.resendkey.success.message";
        const string KeyPopupResendErrorTitle = "account.creation.confirm.resendkey.noaccount.error.title";
        const string KeyPopupResendErrorBody = "account.creation.confirm.resendkey.noaccount.error.message";
        const string KeyUnregisterButton = "unregister.confirm.text";
        const string KeyCancelButton = "actions.cancel.message";
        const string KeyUnregisterTitle = "unregister.title";
        const string KeyUnregisterBody = "unregister.message";
        const string KeyUnregisterBodyWithFaceId = "unregister.message.with.faceid";
        const string KeyBodyTitleActivated = "account.creation.confirm.body.title.accountactivated.message";
        const string KeyBodyDescriptionActivated = "account.creation.confirm.body.description.accountactivated.message";
        const string KeyBodyTitleInvalidKey = "account.creation.confirm.validation.invalidkey.error.activation.used.title";
        const string KeyBodyDescriptionInvalidKey = "account.creation.confirm.validation.invalidkey.error.activation.used.message";

        /// <summary>
        /// Label override used to attach a result or service status, as a string, to an analytics
        /// event.
        /// </summary>
        const string AnalyticsOverrideLabelKey = "override.label";

        public const string AnalyticsComponentName = "accountcreationconfirm";

        public override string ScreenTitle => Text.Get(KeyScreenTitle, TextType.Default);

        bool mIsLoggedOn;
        bool mShowPrimaryButton;
        bool mShowSecondaryButton;
        bool mHideCloseButton;
        bool mIsRetry;
        bool mIsIsAccountActivated = false;
        bool mIsAccountNotActivatedView = false;
        string mSecondaryButtonText;
        string mBodyDescriptionText;
        string mBodyTitleText;
        string mPrimaryButtonText;

        IMvxAsyncCommand mPrimaryButtonCommand;
        IMvxCommand mSecondaryButtonCommand;
        IMvxAsyncCommand mCloseButtonCommand;

        /// <summary>
        /// Remain empty unless Prepare(string) receives a navigation info object; an empty
        /// activation code makes Initialize skip activation, and mUsername is what a resend request
        /// sends.
        /// </summary>
        string mActivationCode = string.Empty;
        string mUsername = string.Empty;
        /// <summary>
        /// Stays AccountCreationConfirmation when no navigation info is supplied, which sends
        /// Initialize down its plain path.
        /// </summary>
        AccountActivationState mAccountActivationState = AccountActivationState.AccountCreationConfirmation;

        /// <summary>
        /// Body text of the unregister dialog; Prepare picks the Face ID variant when the device
        /// supports face recognition.
        /// </summary>
        public string UnregisterDialogText { get; set; }

        public string UnregisterTextDefault => Text.Get(KeyUnregisterBody, TextType.Default);
        public string UnregisterTextWithFaceId => Text.Get(KeyUnregisterBodyWithFaceId, TextType.Default);

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public AccountActivationState AccountActivationState
        {
            get { return mAccountActivationState; }
            private set { mAccountActivationState = value; }
        }

        /// <summary>
        /// Seeds the default texts: login on the primary button and retry on the secondary. The
        /// state setters below and the activation callbacks overwrite these later.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            BodyTitleText = Text.Get(KeyBodyTitleDefault, TextType.Default);
            BodyDescriptionText = Text.Get(KeyBodyDescriptionDefault, TextType.Default);
            PrimaryButtonText = Text.Get(KeyPrimaryButtonLogin, TextType.Default);
            SecondaryButtonText = Text.Get(KeySecondaryButtonRetry, TextType.Default);
            if (DeviceInfoService.DoesSupportFaceRecognition)
            {
                UnregisterDialogText = UnregisterTextWithFaceId;
            }
            else
            {
                UnregisterDialogText = UnregisterTextDefault;
            }
        }

        /// <summary>
        /// Calls base.Prepare, not this class's parameterless override, so it sets no texts itself;
        /// it only copies username, state and key from the JSON parameter.
        /// </summary>
        public void Prepare(string serializedAccountActivationNavigationInfo)
        {
            base.Prepare();
            if (serializedAccountActivationNavigationInfo != null)
            {
                // If the JSON converter cannot be resolved, the null-conditional yields null and
                // the fields keep their defaults.
                AccountNavigationInfo accountNavigationInfo = DependencyUtils.Resolve<IMvxJsonConverter>()?.DeserializeObject<AccountNavigationInfo>(serializedAccountActivationNavigationInfo);
                if (accountNavigationInfo != null)
                {
                    mUsername = accountNavigationInfo.UserName;
                    mAccountActivationState = accountNavigationInfo.AccountActivationState;
                    mActivationCode = accountNavigationInfo.ActivationKey;
                }
            }
        }

        /// <summary>
        /// Activation runs only for the AccountActivationConfirmation state with a non-empty key;
        /// any other state just decides whether the not-activated view is shown.
        /// </summary>
        public async override Task Initialize()
        {
            await base.Initialize();
            if (mAccountActivationState == AccountActivationState.AccountActivationConfirmation && !string.IsNullOrEmpty(mActivationCode))
            {
                // A registered user must log out before the key is used. Setting
                // IsAccountNotActivatedView first writes the not-activated texts, and the four
                // lines after it overwrite them, so this order matters. With IsRetry false the
                // visibility updates give: secondary shown, primary shown, close button hidden.
                if (UserService.HasFullyRegisteredUser())
                {
                    IsLoggedOn = false;
                    IsAccountActivated = false;
                    IsAccountNotActivatedView = true;
                    BodyTitleText = Text.Get(KeyBodyTitleLoggedIn, TextType.Default);
                    BodyDescriptionText = Text.Get(KeyBodyDescriptionLoggedIn, TextType.Default);
                    PrimaryButtonText = Text.Get(KeyPrimaryButtonDontActivate, TextType.Default);
                    SecondaryButtonText = Text.Get(KeySecondaryButtonActivate, TextType.Default);
                }
                else
                {
                    // No registered user, so the key is sent right away; the result arrives in
                    // ActivateAccountSuccess or ActivateAccountFailure.
                    await ActivateAccountAsync(mActivationCode);
                }
            }
            else
            {
                // The assignment happens even when the value is false, because the setter is what
                // first computes the three button visibility flags on this path.
                IsAccountNotActivatedView = mAccountActivationState == AccountActivationState.InactivatedAccountFailure;
            }
        }

        /// <summary>
        /// Set only from the activation callbacks, and passed on to the setup wizard after a
        /// successful activation.
        /// </summary>
        public bool IsLoggedOn
        {
            get { return mIsLoggedOn; }
            private set
            {
                mIsLoggedOn = value;
                RaisePropertyChanged(() => IsLoggedOn);
            }
        }

        /// <summary>
        /// Each assignment notifies bindings, raises OnAccountActivated and recomputes all three
        /// button flags, since every flag depends on this value.
        /// </summary>
        public bool IsAccountActivated
        {
            get { return mIsIsAccountActivated; }
            set
            {
                mIsIsAccountActivated = value;
                RaisePropertyChanged(() => IsAccountActivated);
                RaiseOnAccountActivated(mIsIsAccountActivated);
                UpdateSecondaryButtonVisibilty();
                UpdatePrimaryButtonVisibility();
                UpdateCloseButtonVisibility();
            }
        }

        /// <summary>
        /// Only true changes the texts, to the not-activated title and description; false leaves
        /// the current texts in place but still recomputes the buttons.
        /// </summary>
        public bool IsAccountNotActivatedView
        {
            get { return mIsAccountNotActivatedView; }
            set
            {
                mIsAccountNotActivatedView = value;
                RaisePropertyChanged(() => IsAccountNotActivatedView);
                if (mIsAccountNotActivatedView)
                {
                    BodyTitleText = Text.Get(KeyBodyTitleNotActivated, TextType.Default);
                    BodyDescriptionText = Text.Get(KeyBodyDescriptionNotActivated, TextType.Default);
                }
                UpdateSecondaryButtonVisibilty();
                UpdatePrimaryButtonVisibility();
                UpdateCloseButtonVisibility();
            }
        }

        public bool ShowPrimaryButton
        {
            get { return mShowPrimaryButton; }
            set
            {
                mShowPrimaryButton = value;
                RaisePropertyChanged(() => ShowPrimaryButton);
            }
        }

        public bool ShowSecondaryButton
        {
            get { return mShowSecondaryButton; }
            set
            {
                mShowSecondaryButton = value;
                RaisePropertyChanged(() => ShowSecondaryButton);
            }
        }

        public bool HideCloseButton
        {
            get { return mHideCloseButton; }
            set
            {
                mHideCloseButton = value;
                RaisePropertyChanged(() => HideCloseButton);
            }
        }

        /// <summary>
        /// Set to true only by ResendActivationEmailActionAsync after a resend succeeds. In retry
        /// mode the primary text becomes resend and the secondary becomes retry login, and only the
        /// secondary button's visibility is recomputed here.
        /// </summary>
        public bool IsRetry
        {
            get { return mIsRetry; }
            set
            {
                mIsRetry = value;
                RaisePropertyChanged(() => IsRetry);
                PrimaryButtonText = mIsRetry ? Text.Get(KeyPrimaryButtonResend, TextType.Default) : Text.Get(KeyPrimaryButtonLogin, TextType.Default);
                if (mIsRetry)
                {
                    BodyTitleText = Text.Get(KeyBodyTitleRetry, TextType.Default);
                    BodyDescriptionText = Text.Get(KeyBodyDescriptionNotActivated, TextType.Default);
                    SecondaryButtonText = Text.Get(KeySecondaryButtonRetryLogin, TextType.Default);
                }
                UpdateSecondaryButtonVisibilty();
            }
        }

        public string SecondaryButtonText
        {
            get { return mSecondaryButtonText; }
            set
            {
                mSecondaryButtonText = value;
                RaisePropertyChanged(() => SecondaryButtonText);
            }
        }

        public string BodyDescriptionText
        {
            get { return mBodyDescriptionText; }
            set
            {
                mBodyDescriptionText = value;
                RaisePropertyChanged(() => BodyDescriptionText);
            }
        }

        public string BodyTitleText
        {
            get { return mBodyTitleText; }
            set
            {
                mBodyTitleText = value;
                RaisePropertyChanged(() => BodyTitleText);
            }
        }

        public string PrimaryButtonText
        {
            get { return mPrimaryButtonText; }
            set
            {
                mPrimaryButtonText = value;
                RaisePropertyChanged(() => PrimaryButtonText);
            }
        }

        void RaiseOnAccountActivated(bool activated)
        {
            OnAccountActivated?.Invoke(this, activated);
        }

        /// <summary>
        /// Each command is created on first access and then cached in its backing field, so
        /// bindings always get the same instance.
        /// </summary>
        public IMvxAsyncCommand PrimaryButtonCommand => mPrimaryButtonCommand ?? (mPrimaryButtonCommand = new MvxAsyncCommand(ExecutePrimaryButtonCommand));

        public IMvxCommand SecondaryButtonCommand => mSecondaryButtonCommand ?? (mSecondaryButtonCommand = new MvxAsyncCommand(ExecuteSecondaryButtonCommand));

        public IMvxAsyncCommand CloseButtonCommand => mCloseButtonCommand ?? (mCloseButtonCommand = new MvxAsyncCommand(ExecuteCloseCommand));

        /// <summary>
        /// Checks run in order. An activated account goes home and then opens the setup wizard with
        /// the login result. An unactivated confirmation of a key ("do not activate") restarts the
        /// secured app at MainViewModel. Any other state just closes this screen.
        /// </summary>
        async Task ExecutePrimaryButtonCommand()
        {
            if (IsAccountActivated)
            {
                SendAnalyticsForButtonClick(AnalyticsFunctionalityLogin);
                await NavigateToHome();
                await MvxNavigationService.Navigate<SetupWizardViewModel, SetupWizardViewModelParameters>(new SetupWizardViewModelParameters { IsLoggedOn = IsLoggedOn});
            }
            else if (AccountActivationState == AccountActivationState.AccountActivationConfirmation && !IsAccountActivated)
            {
                SendAnalyticsForButtonClick(AnalyticsFunctionalityCancelActivation);
                DependencyUtils.Resolve<ISecuredNavigator>().StartAppSecured<MainViewModel>();
            }
            else
            {
                await MvxNavigationService.Close(this);
            }
        }

        /// <summary>
        /// A registered user is handled first: log out, then offer the unregister dialog, whose
        /// confirm path activates the stored key. Next, an unactivated key confirmation goes home.
        /// Otherwise the button closes the screen in retry mode, or requests a new activation
        /// email.
        /// </summary>
        async Task ExecuteSecondaryButtonCommand()
        {
            if (UserService.HasFullyRegisteredUser())
            {
                SendAnalyticsForButtonClick(AnalyticsFunctionalityLogout);
                await UserService.LogoutAsync();
                UnregisterClicked();
            }
            else if (AccountActivationState == AccountActivationState.AccountActivationConfirmation && !IsAccountActivated)
            {
                SendAnalyticsForButtonClick(AnalyticsFunctionalityLoginAfterFailed);
                await NavigateToHome();
            }
            else
            {
                if (IsRetry)
                {
                    SendAnalyticsForButtonClick(AnalyticsFunctionalityTryToLogin);
                    await MvxNavigationService.Close(this);
                }
                else
                {
                    await ResendActivationAsync();
                }
            }
        }

        /// <summary>
        /// Closing from an unactivated key confirmation goes home rather than back, since there may
        /// be no earlier screen to return to; in every other state the screen simply closes.
        /// </summary>
        async Task ExecuteCloseCommand()
        {
            SendAnalyticsForButtonClick(AnalyticsFunctionalityGoBack);
            if (AccountActivationState == AccountActivationState.AccountActivationConfirmation && !IsAccountActivated)
            {
                await NavigateToHome();
            }
            else
            {
                await MvxNavigationService.Close(this);
            }
        }

        /// <summary>
        /// Waits 200 ms, then shows the overlay loader; either callback hides it again.
        /// </summary>
        async Task ActivateAccountAsync(string key)
        {
            await Task.Delay(200);
            LoadingManager.ShowOverlayLoader();
            await AccountService.ActivateAccountAsync(key, ActivateAccountSuccess, ActivateAccountFailure);
        }

        /// <summary>
        /// The secondary button shows whenever the account is not activated.
        /// </summary>
        void UpdateSecondaryButtonVisibilty()
        {
            ShowSecondaryButton = !IsAccountActivated;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is activated OR (registered user AND not
        /// retrying). For example, not activated with a registered user and IsRetry false gives
        /// true; not activated with no registered user gives false.
        /// </summary>
        void UpdatePrimaryButtonVisibility()
        {
            ShowPrimaryButton = IsAccountActivated || UserService.HasFullyRegisteredUser() && !IsRetry;
        }

        /// <summary>
        /// The close button is hidden once activated, or whenever a registered user exists, leaving
        /// the two buttons as the only ways off the screen.
        /// </summary>
        void UpdateCloseButtonVisibility()
        {
            HideCloseButton = IsAccountActivated || UserService.HasFullyRegisteredUser();
        }

        /// <summary>
        /// Asks for a new activation email of type General for the username from the navigation
        /// info, after the same 200 ms delay and loader as activation.
        /// </summary>
        async Task ResendActivationAsync()
        {
            await Task.Delay(200);
            LoadingManager.ShowOverlayLoader();
            await AccountService.ResendActivationAsync(AccountActivationType.General, mUsername, ResendActivationAsyncSuccess, ResendActivationAsyncFailure);
        }

        /// <summary>
        /// Sends the resend analytics event labelled with the result, then hides the loader. Resend
        /// shows a box whose OK button and dismissal both switch to retry mode. NoAccount shows an
        /// error message. Any other result shows nothing.
        /// </summary>
        Task ResendActivationAsyncSuccess(ResendActivationResult result)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalitySendAgain, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { AnalyticsOverrideLabelKey, result.ToString() } });
            LoadingManager.HideOverlayLoader();
            switch (result)
            {
                case ResendActivationResult.Resend:
                    MessageOption buttonOption = new MessageOption(StrOk, ResendActivationEmailActionAsync);
                    AppInteraction.ShowActionBox(Text.Get(KeyPopupResendSuccessTitle, TextType.Default), Text.Get(KeyPopupResendSuccessBody, TextType.Default), buttonOption, ResendActivationEmailActionAsync);
                    break;
                case ResendActivationResult.NoAccount:
                    AppInteraction.ShowMessage(Text.Get(KeyPopupResendErrorTitle, TextType.Default), Text.Get(KeyPopupResendErrorBody, TextType.Default), null);
                    break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Entering retry mode through the IsRetry setter changes the texts and the secondary
        /// button visibility.
        /// </summary>
        Task ResendActivationEmailActionAsync()
        {
            IsRetry = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Offers unregister or cancel, plus a close handler; each of the three choices sends its
        /// own sliding-alert analytics key.
        /// </summary>
        void UnregisterClicked()
        {
            MessageOption option1 = new MessageOption(Text.Get(KeyUnregisterButton, TextType.Default), HandleUnregister);
            MessageOption option2 = new MessageOption(Text.Get(KeyCancelButton, TextType.Default), HandleCancelUnregister);

            AppInteraction.ShowActionBox(Text.Get(KeyUnregisterTitle, TextType.Default), UnregisterDialogText, option1, option2, HandleCloseUnregister);
        }

        /// <summary>
        /// The loader stays up until UnregisterUserAsync calls back. On success ActivateNewAccount
        /// continues with the stored key; on failure HandleError runs.
        /// </summary>
        async Task HandleUnregister()
        {
            LoadingManager.ShowOverlayLoader();

            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityLogout, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);

            await UserService.UnregisterUserAsync(ActivateNewAccount, HandleError);
        }

        /// <summary>
        /// Cancelling only records analytics. The user has already been logged out by the secondary
        /// command before this dialog appeared.
        /// </summary>
        Task HandleCancelUnregister()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCancelLogout, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);
            return Task.CompletedTask;
        }

        Task HandleCloseUnregister()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCloseLogout, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the unregister loader; ActivateAccountAsync then shows it again after its delay
        /// while the stored activation code is sent.
        /// </summary>
        async Task ActivateNewAccount()
        {
            LoadingManager.HideOverlayLoader();
            await ActivateAccountAsync(mActivationCode);
        }

        /// <summary>
        /// Hides the loader before the shared service error handling, so any error UI is not
        /// covered by it.
        /// </summary>
        async Task HandleError(ServiceStatus status)
        {
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Navigates through the secured navigator to a clean MainViewModel.
        /// </summary>
        async Task NavigateToHome()
        {
            await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
        }

        /// <summary>
        /// Uses the same analytics key as a successful resend, but labels it with the failure
        /// status.
        /// </summary>
        async Task ResendActivationAsyncFailure(ServiceStatus status)
        {
            LoadingManager.HideOverlayLoader();
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalitySendAgain, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { AnalyticsOverrideLabelKey, status.ToString() } });
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Success stores the login flag and sets IsAccountActivated, which raises the event and
        /// hides secondary and close while showing primary; then the activated texts are set.
        /// ActivationKeyInvalid goes to the not-activated view, then overwrites its texts with the
        /// invalid-key ones and sets retry login on the secondary button. With no registered user
        /// that leaves only the secondary button, which goes home. Other result types just hide the
        /// loader.
        /// </summary>
        Task ActivateAccountSuccess(ActivateAccountResult result)
        {
            LoadingManager.HideOverlayLoader();
            string analyticsKey = string.Empty;
            switch (result.Result)
            {
                case ActivateAccountResultType.Success:
                    analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityActivateAccount, AnalyticsActionTypeClick);
                    AnalyticsService.Send(analyticsKey);
                    IsLoggedOn = result.IsLoggedOn;
                    IsAccountActivated = true;
                    BodyTitleText = Text.Get(KeyBodyTitleActivated, TextType.Default);
                    BodyDescriptionText = Text.Get(KeyBodyDescriptionActivated, TextType.Default);
                    break;
                case ActivateAccountResultType.ActivationKeyInvalid:
                    analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityActivateAccount, AnalyticsActionTypeClick);
                    AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { AnalyticsOverrideLabelKey, result.Result.ToString() } });
                    IsLoggedOn = false;
                    IsAccountActivated = false;
                    IsAccountNotActivatedView = true;
                    BodyTitleText = Text.Get(KeyBodyTitleInvalidKey, TextType.Default);
                    BodyDescriptionText = Text.Get(KeyBodyDescriptionInvalidKey, TextType.Default);
                    SecondaryButtonText = Text.Get(KeySecondaryButtonRetryLogin, TextType.Default);
                    break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records the failure status on the activation analytics key, then hides the loader before
        /// the shared error handling.
        /// </summary>
        async Task ActivateAccountFailure(ServiceStatus status)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityActivateAccount, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { AnalyticsOverrideLabelKey, status.ToString() } });
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Builds "accountcreationconfirm.button.&lt;functionality&gt;.click" and sends it with no
        /// override label.
        /// </summary>
        void SendAnalyticsForButtonClick(string functionalityTypeName)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, functionalityTypeName, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);
        }
    }
}
