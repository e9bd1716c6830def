/*
 * Drives a password re-entry screen for an already registered user, whose username is filled in
 * and cannot be edited. The variant passed to Prepare decides the title and body text, the
 * analytics name, whether back is allowed, and where the user goes after a successful check.
 * Initialize loads the registered user and profile to fill the texts, and LoginCommand runs
 * ProceedAsync, which verifies the credentials through the account service and then routes by
 * variant. ChangeAccountCommand asks for confirmation, unregisters the user and rebuilds the stack
 * at home on success. While a service call runs, the password field is disabled through
 * PasswordState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.RequestLoginInformation;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;

namespace MeltaVo.Core.Code.Account
{
    [NeverSecured]
    [ForceViewModelBackCommand]
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class PasswordVerificationViewModel : BaseViewModel<PasswordVerificationType>
    {
        private readonly IUserService _userService;
        private readonly IAccountService _accountService;
        private readonly IUserProfileService _profileService;
        private readonly IDialogService _dialogService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Starts true to match the initial "basic_eye" image below, and ToggleHidePassword keeps
        /// the two in step.
        /// </summary>
        private bool _hidePassword = true;
        private bool _isHeaderHidden = true;
        private bool _allowToProceed;
        private string _title;
        private string _body;
        private string _username;
        private string _password;
        private string _passwordImage = "basic_eye";
        private InputFieldInteractionState _passwordState;
        private MvxNotifyTask _loaderTask;
        
        /// <summary>
        /// Null until Prepare or ReloadFromBundle sets it from the variant, and it stays null for
        /// None because that variant has no case in the mapping switch.
        /// </summary>
        protected string AnalyticsComponentName;
        /// <summary>
        /// Each key joins the variant name with a member name; for SetPin the username key is
        /// "SetPin_Username".
        /// </summary>
        private string _usernameBundleKey => $"{_screenType}_{nameof(Username)}";
        private string _passwordBundleKey => $"{_screenType}_{nameof(Password)}";
        private string _screenTypeBundleKey => $"{_screenType}_{nameof(_screenType)}";
        /// <summary>
        /// The constructor sets None, which means no variant-specific text, routing or analytics
        /// name until Prepare supplies a real variant.
        /// </summary>
        private PasswordVerificationType _screenType { get; set; }
        /// <summary>
        /// The username comes from the registered user loaded in LoadDataBasedOnScreenType, so the
        /// field is always disabled.
        /// </summary>
        public InputFieldInteractionState UsernameState => InputFieldInteractionState.Disabled;
        public Color TitleColor => ColorSets.TitleText;
        public string ForgotTitle => TextService.Format(Messages.Messages.passwordVerification_button_forget_action);
        public string LoginTitle => TextService.Format(Messages.Messages.passwordVerification_button_submit_action);
        public string AnotherAccountTitle => TextService.Format(Messages.Messages.passwordVerification_button_another_action);
        public string PasswordHint => TextService.Format(Messages.Messages.passwordVerification_inputfield_password_hint_label, TextType.Label);
        public bool HidePassword { get => _hidePassword; set => SetProperty(ref _hidePassword, value); }
        public bool IsHeaderHidden { get => _isHeaderHidden; set => SetProperty(ref _isHeaderHidden, value); }
        public bool AllowToProceed { get => _allowToProceed; set => SetProperty(ref _allowToProceed, value); }
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string Body { get => _body; set => SetProperty(ref _body, value); }
        public string PasswordImage { get => _passwordImage; set => SetProperty(ref _passwordImage, value); }
        public string Username { get => _username; set => SetProperty(ref _username, value); }
        public Color BackImageButtonColor => ColorSets.TitleText;

        public string Password
        {
            get => _password;
            // The login button is enabled only when the password holds a non-whitespace character,
            // so "   " gives false and "a" gives true.
            set => SetProperty(ref _password, value, () => AllowToProceed = !string.IsNullOrWhiteSpace(value));
        }
        
        public InputFieldInteractionState PasswordState
        {
            get => _passwordState;
            // Toggling loading recomputes AllowToProceed from the current password, so the button
            // follows the field state during and after a call.
            set => SetProperty(ref _passwordState, value, () => AllowToProceed = !string.IsNullOrWhiteSpace(Password));
        }
        
        public MvxNotifyTask LoaderTask { get => _loaderTask; set => SetProperty(ref _loaderTask, value); }
        public bool ButtonsIsAlternative => (bool)new OpcoOverrideBool(false, true, false);
        /// <summary>
        /// A new command is built on each get, and CanExecute reads AllowToProceed. ProceedAsync
        /// starts as soon as it is passed in, and LoaderTask wraps it so the view can watch
        /// progress while the command awaits the wrapper's task.
        /// </summary>
        public IMvxAsyncCommand LoginCommand => new MvxAsyncCommand(() => { CreateLoaderTask(ProceedAsync()); return LoaderTask.Task; }
                                                                   , () => AllowToProceed);
        public IMvxAsyncCommand ForgotLoginCommand => new MvxAsyncCommand(NavigateToForgotAsync);
        public IMvxAsyncCommand ToggleShowPasswordCommand => MvxUtils.CreateAsyncCommand(ToggleHidePassword);
        /// <summary>
        /// Uses the same wrapper pattern as LoginCommand, so LoaderTask reflects the confirmation
        /// and unregistration flow.
        /// </summary>
        public IMvxAsyncCommand ChangeAccountCommand => new MvxAsyncCommand(() => { CreateLoaderTask(ChangeAccountAsync()); return LoaderTask.Task; });

        public PasswordVerificationViewModel(IAccountService accountService,
            IUserService userService,
            IDialogService dialogService,
            IServiceErrorHandlingService serviceErrorHandling,
            IUserProfileService profileService)
        {
            _accountService = accountService;
            _userService = userService;
            _profileService = profileService;
            _dialogService = dialogService;
            _serviceErrorHandlingService = serviceErrorHandling;

            _screenType = PasswordVerificationType.None;
        }
        
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Runs before Initialize in the MvvmCross lifecycle, so the variant and analytics name are
        /// set before LoadDataBasedOnScreenType branches on them.
        /// </summary>
        public override void Prepare(PasswordVerificationType type)
        {
            base.Prepare();
            
            _screenType = type;
            SetAnalyticsComponentNameBasedOnScreenType(_screenType);
        }
        
        public override async Task Initialize()
        {
            await base.Initialize();
            
            await LoadDataBasedOnScreenType();
        }
        
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The None variant writes only the base state, so a reload keeps the current defaults
            // for these members.
            if (_screenType == PasswordVerificationType.None) return;

            SaveStateToBundle(bundle, nameof(Username), Username);
            // An empty password is written into the saved state, so the entered one is not kept.
            SaveStateToBundle(bundle, nameof(Password), string.Empty);
            SaveStateToBundle(bundle, nameof(_screenType), _screenType);
            SaveStateToBundle(bundle, nameof(IsHeaderHidden), IsHeaderHidden);
        }
        
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Each value falls back to its current value when the bundle lacks it. Because the
            // saved password is empty, restoring it through the setter also leaves AllowToProceed
            // false.
            Username = ReloadFromBundle(state, nameof(Username), Username);
            Password = ReloadFromBundle(state, nameof(Password), Password);
            _screenType = ReloadFromBundle(state, nameof(_screenType), _screenType);
            IsHeaderHidden = ReloadFromBundle(state, nameof(IsHeaderHidden), IsHeaderHidden);
            
            // The analytics name is not saved, so it is rebuilt from the restored variant.
            SetAnalyticsComponentNameBasedOnScreenType(_screenType);
        }
        
        protected override Task ExecuteBackCommand()
        {
            // SetPin and TokenExpired swallow back by completing without navigating, so those
            // screens can only be left by verifying or changing account.
            switch (_screenType)
            {
                case PasswordVerificationType.SetPin:
                case PasswordVerificationType.TokenExpired:
                    return Task.CompletedTask;
                default:
                    return base.ExecuteBackCommand();
            }
        }
        
        private async Task NavigateToForgotAsync()
        {
            await NavigationService.Navigate<RequestLoginInformationStartViewModel>();
        }
        
        private async Task ChangeAccountAsync()
        {
            SendAnalytics(AnalyticsEvents.event_pw_verif_other_account, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_pw_verif_type, _screenType.ToString() }
            });
            
            // The positive button runs UnregisterUser. The negative button only logs a cancel
            // event and returns true.
            await _dialogService.ShowDoubleButtonDialog(
                new DialogSettings
                {
                    TitleText = TextService.Format(Messages.Messages.passwordVerification_reregister_dialog_title),
                    BodyText = TextService.Format(Messages.Messages.passwordVerification_reregister_dialog_body, TextType.Body),
                    PositiveButtonText = TextService.Format(Messages.Messages.passwordVerification_reregister_dialog_positive_action, TextType.Action),
                    NegativeButtonText = TextService.Format(Messages.Messages.passwordVerification_reregister_dialog_negative_action, TextType.Action)
                },
                UnregisterUser,
                _ =>
                {
                    SendAnalytics(AnalyticsEvents.event_pw_verif_other_account_cancel, new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_pw_verif_type, _screenType.ToString() }
                    });
                    return Task.FromResult(true);
                });
        }
        
        private async Task ProceedAsync()
        {
            // The field is disabled for the duration of the verification and enabled again
            // whatever the result, before the outcome is handled.
            ToggleLoadingState(true);
            var serviceState = await _accountService.VerifyAccountAsync(Username, Password);
            ToggleLoadingState(false);

            // Only Success moves on. Every other status shows an error toast tagged with this
            // screen's analytics name.
            switch (serviceState)
            {
                case ServiceStatus.Success:
                    
                    SendAnalytics(AnalyticsEvents.event_pw_verif_success, new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_pw_verif_type, _screenType.ToString() }
                    });
                    
                    await OnCompletedRegistration();
                    break;
                default:
                    await AppToastService.ShowToast(TextService.Format(Messages.Messages.passwordVerification_button_submit_error_label),
                        AnalyticsComponentName, ToastState.Error);

                    // This runs after the field was re-enabled, so login stays disabled until the
                    // user edits the password.
                    AllowToProceed = false;
                    
                    break;
            }
        }
        
        private async Task OnCompletedRegistration()
        {
            // None does nothing after a successful check, so the screen stays open.
            switch (_screenType)
            {
                case PasswordVerificationType.None:
                    await Task.CompletedTask;
                    break;
                // Both SetPin and TooManyAttempts go on to choose a new PIN.
                case PasswordVerificationType.SetPin:
                case PasswordVerificationType.TooManyAttempts:
                    await NavigationService.Navigate<PincodeSetupViewModel>();
                    break;
                case PasswordVerificationType.TokenExpired:
                    // For TokenExpired, shortcuts are set, the expired-token state is reset, and
                    // this screen closes instead of navigating forward.
                    await ShortcutUtils.SetShortcutsAsync();
                    await NavigationService.ResetLocalTokenExpiredState();
                    await NavigationService.Close(this);
                    break;
            }
        }
        
        private void SetAnalyticsComponentNameBasedOnScreenType(PasswordVerificationType screenType)
        {
            switch (screenType)
            {
                case PasswordVerificationType.SetPin:
                    AnalyticsComponentName = ScreenAnalytics.SetPin;
                    break;
                case PasswordVerificationType.TooManyAttempts:
                    AnalyticsComponentName = ScreenAnalytics.TooManyAttempts;
                    break;
                case PasswordVerificationType.TokenExpired:
                    AnalyticsComponentName = ScreenAnalytics.TokenExpired;
                    break;
            }
        }
        
        private async Task LoadDataBasedOnScreenType()
        {
            ToggleLoadingState(true);
            var userInfo = await _userService.GetRegisteredUserAsync();
            // With no registered user, loading ends and Username, Title and Body keep their
            // current values.
            if (userInfo == null)
            {
                ToggleLoadingState(false);
                return;
            }

            Username = userInfo.Username;
            var profile = await _profileService.CurrentUserProfileAsync();
            // Falls back to the username when there is no profile or no display name.
            var name = profile?.GetDisplayName(true) ?? Username;

            ToggleLoadingState(false);

            switch (_screenType)
            {
                case PasswordVerificationType.SetPin:
                    IsHeaderHidden = false;
                    Title = TextService.Format(Messages.Messages.passwordVerification_setPin_title, TextType.Label);
                    Body = TextService.Format(Messages.Messages.passwordVerification_setPin_body, TextType.Body);
                    break;
                case PasswordVerificationType.TokenExpired:
                    IsHeaderHidden = true;
                    // The localized title is a format string whose placeholder is filled with the
                    // display name.
                    Title = string.Format(TextService.Format(Messages.Messages.passwordVerification_tokenExpired_title), name);
                    Body = TextService.Format(Messages.Messages.passwordVerification_tokenExpired_body, TextType.Body);
                    break;
                case PasswordVerificationType.TooManyAttempts:
                    IsHeaderHidden = true;
                    // TooManyAttempts shows different texts depending on whether the PIN is
                    // blocked, and is checked after loading has already ended.
                    if (await _userService.IsPincodeBlocked())
                    {
                        Title = TextService.Format(Messages.Messages.passwordVerification_TooManyAttempts_blocked_title, TextType.Default);
                        Body = TextService.Format(Messages.Messages.passwordVerification_TooManyAttempts_blocked_body, TextType.Default);
                    }
                    else
                    {
                        Title = TextService.Format(Messages.Messages.passwordVerification_TooManyAttempts_open_title, TextType.Label);
                        Body = TextService.Format(Messages.Messages.passwordVerification_TooManyAttempts_open_body, TextType.Body);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// The dialog's bool argument is ignored. Loading is cleared by the success or error
        /// callback, not here.
        /// </summary>
        private async Task UnregisterUser(bool _)
        {
            ToggleLoadingState(true);
            
            await _userService.UnregisterUserAsync(OnUnregisterUserSuccess, OnUnregisterUserError);
        }
        
        private void ToggleLoadingState(bool isLoading)
        {
            // Feeds the PasswordState setter, which also recomputes AllowToProceed.
            PasswordState = isLoading ? InputFieldInteractionState.Disabled : InputFieldInteractionState.Normal;
        }

        private void ToggleHidePassword()
        {
            HidePassword = !HidePassword;
            // The image shows the opposite action: a hidden password shows the plain eye, a
            // visible one shows the struck-through eye.
            PasswordImage = HidePassword ? "basic_eye" : "basic_eye_strikethrough";
        }
        
        private async Task OnUnregisterUserSuccess()
        {
            // Sets shortcuts and resets the expired-token state, then re-enables the field before
            // rebuilding the stack at home.
            await ShortcutUtils.SetShortcutsAsync();
            await NavigationService.ResetLocalTokenExpiredState();
            
            ToggleLoadingState(false);
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }
        
        private async Task OnUnregisterUserError(ServiceStatus status)
        {
            ToggleLoadingState(false);
            // Passes the service method name with the status so the shared handler can report
            // which call failed.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_userService.UnregisterUserAsync));
        }
        
        private void CreateLoaderTask(Task asyncTask)
        {
            // The task passed in is already running, and the wrapper only awaits it so
            // MvxNotifyTask can observe completion and any exception for the view.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await asyncTask;
            });
        }
    }
}
