/*
 * Drives the screen shown after an account-activation link or flow. Prepare stores the incoming
 * user name, activation state and key; Initialize turns them into an ActivatedAccountType, calling
 * the account service to activate the key when needed; SetupScreen turns that type into the bound
 * title, body, button texts and visibility. The _activationType field is the state every step
 * reads and writes. The button commands switch on it to resend the activation mail, open login, go
 * home or unlock, or offer to unregister the current user. Service results arrive through success
 * and failure callbacks, and the mode and its inputs are saved to and reloaded from the MvvmCross
 * bundle.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MileFen.Core.Enums;
using MileFen.Core.Common.Models;
using System.Collections.Generic;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Account.CreateAccount
{
    [ForceViewModelBackCommand]
    [ParentViewModel(typeof(HomeSubViewModel))]
    [NeverSecured]
    public class ActivatedAccountViewModel : BaseViewModel, IMvxViewModel<ActivatedActivatedNavigationParameter>
    {
        // ViewModel variables
        private string _username;
        /// <summary>
        /// Tells which flow led here; Initialize switches on it only while _activationType is still
        /// NotDefined.
        /// </summary>
        private AccountActivationState _activationState;
        /// <summary>
        /// Key passed to ActivateAccountAsync, both from Initialize and again after a successful
        /// unregister; a null or empty key means no activation is attempted.
        /// </summary>
        private string _activationKey;

        // Dependency Inyections
        private readonly IAccountService _accountService;
        private readonly IDialogService _dialogService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IUserService _userService;
        private readonly IDeviceInfoService _deviceInfoService;

        //DataBinding variables
        private bool _showTopButton;
        private bool _showBottomButton;
        private bool _bottomButtonIsAlternative;
        private bool _topButtonIsAlternative;
        private string _title;
        private string _body;
        private string _bottomButtonText;
        private string _topButtonText;

        /// <summary>
        /// Bound busy indicator that holds the running service task; the failure callbacks set it
        /// to null.
        /// </summary>
        private MvxNotifyTask _loaderTask;
        public static string AnalyticsComponentName => ScreenAnalytics.ActivatedAccount;
        public string ImageResourceBack => "basic_close";
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        public bool ShowTopButton
        {
            get => _showTopButton;
            set => SetProperty(ref _showTopButton, value);
        }

        public bool ShowBottomButton
        {
            get => _showBottomButton;
            set => SetProperty(ref _showBottomButton, value);
        }

        public bool BottomButtonIsAlternative
        {
            get => _bottomButtonIsAlternative;
            set => SetProperty(ref _bottomButtonIsAlternative, value);
        }

        public bool TopButtonIsAlternative
        {
            get => _topButtonIsAlternative;
            set => SetProperty(ref _topButtonIsAlternative, value);
        }

        /// <summary>
        /// Styling flag that SetupScreen applies to every visible button, except the
        /// ActivationActivated bottom button, which it sets to true directly.
        /// </summary>
        public bool OpcoOverrideIsAlternative => (bool)new OpcoOverrideBool(false, true, false);
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Body
        {
            get => _body;
            set => SetProperty(ref _body, value);
        }

        public string BottomButtonText
        {
            get => _bottomButtonText;
            set => SetProperty(ref _bottomButtonText, value);
        }

        public string TopButtonText
        {
            get => _topButtonText;
            set => SetProperty(ref _topButtonText, value);
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Each read builds a new command; back runs the overridden ExecuteBackCommand, which leads
        /// to home or unlock.
        /// </summary>
        public IMvxAsyncCommand GoBackCommand => new MvxAsyncCommand(ExecuteBackCommand);
        public IMvxAsyncCommand BottomButtonCommand => new MvxAsyncCommand(BottomButtonAsync);
        public IMvxAsyncCommand TopButtonCommand => new MvxAsyncCommand(TopButtonAsync);
        /// <summary>
        /// Screen mode that drives texts and button actions; NotDefined means not yet derived, so a
        /// value reloaded from the bundle makes Initialize skip the derivation and any repeat
        /// activation call.
        /// </summary>
        private ActivatedAccountType _activationType = ActivatedAccountType.NotDefined;

        public ActivatedAccountViewModel(IAccountService accountService, IDialogService dialogService, IServiceErrorHandlingService serviceErrorHandlingService, IUserService userService, IDeviceInfoService deviceInfoService)
        {
            _accountService = accountService;
            _dialogService = dialogService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _userService = userService;
            _deviceInfoService = deviceInfoService;
        }

        /// <summary>
        /// A null parameter is ignored and leaves the fields as they were, so Initialize then maps
        /// whatever values they already hold.
        /// </summary>
        public void Prepare(ActivatedActivatedNavigationParameter parameter)
        {
            if (parameter == null) return;
            _username = parameter.UserName;
            _activationState = parameter.AccountActivationState;
            _activationKey = parameter.ActivationKey;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            if (_activationType == ActivatedAccountType.NotDefined)
            {
                switch (_activationState)
                {
                    case AccountActivationState.AccountCreationConfirmation:
                    {
                        // A creation confirmation with a user name offers to send the link;
                        // without a name, the generic no-activation screen is shown.
                        if (!string.IsNullOrEmpty(_username))
                        {
                            _activationType = ActivatedAccountType.SendLink;
                        }
                        else
                        {
                            _activationType = ActivatedAccountType.NoActiveActivation;
                        }

                        break;
                    }
                    case AccountActivationState.AccountActivationConfirmation:
                    {
                        if (!string.IsNullOrEmpty(_activationKey))
                        {
                            // If the device already has a fully registered user, the two-accounts
                            // choice is shown instead of activating; the key is kept so
                            // OnUnregisterSuccess can activate it later.
                            if (_userService.HasFullyRegisteredUser())
                            {
                                _activationType = ActivatedAccountType.TwoAccounts;
                            }
                            else
                            {
                                // Awaiting the task keeps Initialize waiting until a callback has
                                // run, so SetupScreen below sees the result. Example: with a
                                // non-empty key and no registered user, Success gives
                                // ActivationActivated and ActivationKeyInvalid gives
                                // FailedActivation; a service failure leaves NotDefined, which
                                // SetupScreen draws with its default branch.
                                LoaderTask = MvxNotifyTask.Create(async () =>
                                {
                                    await _accountService.ActivateAccountAsync(_activationKey, OnActivateAccountSuccess, OnActivateAccountFailure);
                                });
                                await LoaderTask.Task;
                            }
                        }
                        else
                        {
                            _activationType = ActivatedAccountType.NoActiveActivation;
                        }

                        break;
                    }
                    case AccountActivationState.InactivatedAccountFailure:
                        // A failed-activation state offers login only when a user name is known;
                        // otherwise it falls back to the generic no-activation screen.
                        _activationType = string.IsNullOrEmpty(_username) ? ActivatedAccountType.NoActiveActivation : ActivatedAccountType.FailedActivation;
                        break;
                    default:
                        _activationType = ActivatedAccountType.NoActiveActivation;
                        break;
                }
            }

            // Runs on every path, including a mode restored from the bundle, so bound texts are
            // always rebuilt.
            await SetupScreen(_activationType);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Saving the derived mode as well as its inputs lets a reloaded screen show the same
            // content without calling the activation service again.
            SaveStateToBundle(bundle, nameof(_activationType), _activationType);
            SaveStateToBundle(bundle, nameof(_activationState), _activationState);
            SaveStateToBundle(bundle, nameof(_username), _username);
            SaveStateToBundle(bundle, nameof(_activationKey), _activationKey);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _activationType = ReloadFromBundle(state, nameof(_activationType), _activationType);
            _activationState = ReloadFromBundle(state, nameof(_activationState), _activationState);
            _username = ReloadFromBundle(state, nameof(_username), _username);
            _activationKey = ReloadFromBundle(state, nameof(_activationKey), _activationKey);
        }

        /// <summary>
        /// Logs a failed-activation error, clears the loader and passes the status to the shared
        /// error handler; _activationType is left unchanged.
        /// </summary>
        private async Task OnActivateAccountFailure(ServiceStatus status)
        {
            SendAnalytics(MeltaVo.Core.Code.Common.AnalyticsEvents.event_error_login_after_failed, new Dictionary<string, object>()
            {
                {AnalyticsEvents.parameter_error_type, MeltaVo.Core.Code.Common.AnalyticsEvents.value_error_type_failed_activation}
            });
            LoaderTask = null;
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IAccountService.ActivateAccountAsync));
        }

        /// <summary>
        /// Only Success and ActivationKeyInvalid change _activationType, and any other result
        /// leaves it as it was. Success re-checks for a fully registered user, so the same callback
        /// serves both Initialize and the activation after unregistering.
        /// </summary>
        private Task OnActivateAccountSuccess(ActivateAccountResult result)
        {
            switch (result.Result)
            {
                case ActivateAccountResultType.Success:
                    SendAnalytics(AnalyticsEvents.event_activate_account_success, null);
                    _activationType = _userService.HasFullyRegisteredUser() ? ActivatedAccountType.TwoAccounts : ActivatedAccountType.ActivationActivated;
                    break;
                case ActivateAccountResultType.ActivationKeyInvalid:
                    SendAnalytics(MeltaVo.Core.Code.Common.AnalyticsEvents.event_error_login_after_failed, new Dictionary<string, object>()
                    {
                        {AnalyticsEvents.parameter_error_type, result.Result.ToString()}
                    });
                    _activationType = ActivatedAccountType.FailedActivation;
                    break;
            }
            
            // Only sets state; redrawing the screen is left to the caller, which is Initialize or
            // OnUnregisterSuccess.
            return Task.CompletedTask;
        }

        protected override async Task ExecuteBackCommand()
        {
            // Records the back event before leaving, since navigation replaces this screen.
            SendAnalyticsBackEvent();
            await NavigateToHomeOrUnlockAsync();
            
        }

        /// <summary>
        /// The action depends on the mode. Send modes resend the mail, resend and failure modes
        /// open login, and TwoAccounts goes home or to unlock. ActivationActivated does nothing
        /// because SetupScreen hides the bottom button in that mode, and NotDefined matches no
        /// case.
        /// </summary>
        private async Task BottomButtonAsync()
        {
            switch (_activationType)
            {
                case ActivatedAccountType.SendLink:
                case ActivatedAccountType.NoActiveActivation:
                    await ResendActionMail();
                    break;
                case ActivatedAccountType.ReSendLink:
                case ActivatedAccountType.FailedActivation:
                    await NavigateToLogin();
                    break;
                case ActivatedAccountType.ActivationActivated:
                    return;
                case ActivatedAccountType.TwoAccounts:
                    await NavigateToHomeOrUnlockAsync();
                    break;
            }
        }

        /// <summary>
        /// Resolves IUserService from the container at call time instead of using the injected
        /// field. A user who needs to log on is sent to the unlock screen; otherwise the user goes
        /// home.
        /// </summary>
        private async Task NavigateToHomeOrUnlockAsync()
        {
            if (DependencyUtils.Resolve<IUserService>()!.NeedsToLogon())
            {
                await NavigationService.CleanNavigate<UnlockViewModel>();
            }
            else
            {
                await ExecuteHomeCommandAsync();
            }
        }

        private async Task ExecuteHomeCommandAsync()
        {
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        /// <summary>
        /// Acts only in the two modes where SetupScreen shows the top button; every other mode
        /// returns a completed task.
        /// </summary>
        private Task TopButtonAsync()
        {
            switch (_activationType)
            {
                case ActivatedAccountType.ActivationActivated:
                    return NavigateToLogin();
                case ActivatedAccountType.TwoAccounts:
                    return ActivatedNewAccount();
                default:
                    return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Asks for confirmation before unregistering the current user, with body text that depends
        /// on face recognition support. The positive action runs StartUnRegister, while cancel and
        /// close do nothing, so the screen stays as it is.
        /// </summary>
        private Task ActivatedNewAccount()
        {
            return _dialogService.ShowDoubleButtonDialog(
                new DialogSettings
                {
                    TitleText = TextService.Format(Messages.Messages.activatedAccount_unregister_title, TextType.Title),
                    BodyText = TextService.Format(_deviceInfoService.DoesSupportFaceRecognition ? Messages.Messages.activatedAccount_unregister_message_with_faceid : Messages.Messages.activatedAccount_unregister_message, TextType.Label),
                    PositiveButtonText = TextService.Format(Messages.Messages.activatedAccount_unregister_confirm_text, TextType.Action),
                    NegativeButtonText = TextService.Format(Messages.Messages.activatedAccount_actions_cancel_message, TextType.Action)
                },
                StartUnRegister,
                CancelUnRegister,
                OnCloseNewAccount
            );
        }

        /// <summary>
        /// The bool from the dialog is ignored; the loader tracks the unregister call until its
        /// callbacks finish.
        /// </summary>
        private async Task StartUnRegister(bool _)
        {
            LoaderTask = MvxNotifyTask.Create(async () =>
                {
                    await _userService.UnregisterUserAsync(OnUnregisterSuccess, OnUnRegisterError);
                }
            );
            await LoaderTask.Task;
        }

        /// <summary>
        /// Clears the loader before error handling, so the busy state does not stay visible behind
        /// an error.
        /// </summary>
        private Task OnUnRegisterError(ServiceStatus response)
        {
            LoaderTask = null;
            return _serviceErrorHandlingService.HandleErrorServiceResponse(response, nameof(IUserService.UnregisterUserAsync));
        }

        /// <summary>
        /// After unregistering, the stored key is activated and the screen is redrawn from the
        /// result. If activation fails, OnActivateAccountFailure leaves _activationType at
        /// TwoAccounts, so the two-accounts screen is drawn again.
        /// </summary>
        private async Task OnUnregisterSuccess()
        {
            await _accountService.ActivateAccountAsync(_activationKey, OnActivateAccountSuccess, OnActivateAccountFailure);
            await SetupScreen(_activationType);
        }

        private Task CancelUnRegister(bool a)
        {
            return Task.CompletedTask;
        }

        private Task OnCloseNewAccount()
        {
            return Task.CompletedTask;
        }

        private async Task NavigateToLogin()
        {
            SendAnalytics(AnalyticsEvents.event_activate_account_try_to_login, null);
            // Opens login with CanGoBack false, so the login screen is not given a way back to
            // this screen.
            await NavigationService.CleanNavigate<LoginViewModel, LoginNavigationParameter>(new LoginNavigationParameter{CanGoBack = false});
        }

        /// <summary>
        /// Resends the general activation mail for the stored user name, with the loader running
        /// until a callback has finished.
        /// </summary>
        private async Task ResendActionMail()
        {
            LoaderTask = MvxNotifyTask.Create(async () =>
                await _accountService.ResendActivationAsync(AccountActivationType.General, _username, ResendActivationAsyncSuccess, ResendActivationAsyncFailure));
            await LoaderTask.Task;
        }

        /// <summary>
        /// Logs analytics for every result. Resend shows a confirmation dialog whose positive
        /// action switches the mode to ReSendLink; NoAccount shows a long error toast; any other
        /// result shows nothing further.
        /// </summary>
        private async Task ResendActivationAsyncSuccess(ResendActivationResult result)
        {
            SendAnalytics(AnalyticsEvents.event_activate_account_send_again, null);
            switch (result)
            {
                case ResendActivationResult.Resend:
                    // The translated body is used as a format string and filled with
                    // CompanyUtils.CompanyName.
                    await _dialogService.ShowSingleButtonDialog(new DialogSettings
                        {
                            TitleText = TextService.Format(Messages.Messages.activatedAccount_creation_confirm_resendkey_success_title, TextType.Title),
                            BodyText = string.Format(TextService.Format(Messages.Messages.activatedAccount_creation_confirm_resendkey_success_message, TextType.Body), CompanyUtils.CompanyName),
                            PositiveButtonText = TextService.Format(Messages.Messages.activatedAccount_actions_ok_message, TextType.Action)
                        }, OnSuccessActivation);
                    break;
                case ResendActivationResult.NoAccount:
                    await AppToastService.ShowToast(TextService.Format(Messages.Messages.activatedAccount_creation_confirm_resendkey_noaccount_error_message, TextType.Body), AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                    break;
            }
        }

        private async Task ResendActivationAsyncFailure(ServiceStatus status)
        {
            // Resend failures only go to the shared handler; the loader task and mode are left
            // unchanged.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IAccountService.ResendActivationAsync));
        }

        /// <summary>
        /// Switching to ReSendLink changes the bottom button from resending the mail to opening
        /// login.
        /// </summary>
        private Task OnSuccessActivation(bool a)
        {
            _activationType = ActivatedAccountType.ReSendLink;
            return SetupScreen(_activationType);
        }

        /// <summary>
        /// Texts come from MessageUtils for the given mode, then the switch sets button visibility
        /// and style. Example: ActivationActivated copies the bottom text to the top button and
        /// hides the bottom one, so its login action appears only as the top button.
        /// </summary>
        private Task SetupScreen(ActivatedAccountType activationType)
        {
            Title = MessageUtils.GetTitleText(activationType, TextService, TextType.Title); 
            Body = MessageUtils.GetBodyText(activationType, TextService, CompanyUtils.CompanyName);
            BottomButtonText = MessageUtils.GetButtonButtonText(activationType, TextService, TextType.Action);

            switch (activationType)
            {
                case ActivatedAccountType.SendLink:
                case ActivatedAccountType.ReSendLink:
                case ActivatedAccountType.FailedActivation:
                case ActivatedAccountType.NoActiveActivation:
                    BottomButtonIsAlternative = OpcoOverrideIsAlternative;
                    ShowTopButton = false;
                    ShowBottomButton = true;
                    break;
                case ActivatedAccountType.ActivationActivated:
                    TopButtonText = BottomButtonText;
                    BottomButtonIsAlternative = true;
                    ShowTopButton = true;
                    TopButtonIsAlternative = OpcoOverrideIsAlternative;
                    ShowBottomButton = false;
                    break;
                case ActivatedAccountType.TwoAccounts:
                    // TwoAccounts has its own top text for unregistering, while the bottom text
                    // from MessageUtils goes with the home or unlock action.
                    TopButtonText = TextService.Format(Messages.Messages.activatedAccount_TwoAccounts_top_button, TextType.Action);
                    ShowTopButton = true;
                    TopButtonIsAlternative = OpcoOverrideIsAlternative;
                    BottomButtonIsAlternative = OpcoOverrideIsAlternative;
                    ShowBottomButton = true;
                    break;
                // Covers NotDefined, which is left after a failed activation in Initialize, and
                // shows only the bottom button.
                default:
                    BottomButtonIsAlternative = OpcoOverrideIsAlternative;
                    ShowTopButton = false;
                    ShowBottomButton = true;
                    break;
            }

            return Task.CompletedTask;
        }
    }
}
