/*
 * Drives the delete-account screen. Prepare takes the screen type and body text from navigation,
 * and both Initialize and bundle reload then call GetUserInfo to set the title, user name and
 * IsCanDeleteAccount from that type. The password field and the confirmation checkbox together
 * decide, through UpdateDeleteAccountButtonState, whether the delete command can run. Running the
 * command sends the password to the account service. The service's result callback either shows a
 * success toast and goes home, shows an error toast, or marks the password field. Its error
 * callback logs failure analytics and hands over to the shared error handler.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.RequestLoginInformation;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services;
using System.Linq.Expressions;
using System.Threading.Tasks;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;

namespace MeltaVo.Core.Code.Settings.SettingsAccount
{
    public class DeleteAccountViewModel : BaseViewModel<DeleteAccountNavigationParameter>
    {
        private readonly IUserService _userService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IAccountService _accountService;

        /// <summary>
        /// Each setter below raises change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        private string _titleText;
        private string _bodyText;
        private string _userName;
        private string _password;
        /// <summary>
        /// Starts as the plain eye icon to match _isPasswordHidden starting true; after that,
        /// IsPasswordHidden keeps the two in step.
        /// </summary>
        private string _passwordInputFieldImage = "basic_eye";
        private string _passwordInputFieldErrorText;
        /// <summary>
        /// Store for IsDeleteAccountButtonEnabled, read and written as the enabled flag.
        /// </summary>
        private bool _isDeleteAccountButtonDisabled;
        private bool _isChecked;
        private bool _isPasswordHidden = true;
        private bool _isCanDeleteAccount;
        private InputFieldContentState _passwordInputFieldContentState;
        private InputFieldInteractionState _passwordInputFieldInteractionState;

        /// <summary>
        /// Chooses the title and whether deletion is offered; it is None until Prepare supplies the
        /// navigation value.
        /// </summary>
        private DeleteAccountType _screenType;
        private MvxNotifyTask _loaderTask;

        public static string AnalyticsComponentName => ScreenAnalytics.DeleteAccount;

        /// <summary>
        /// Localised strings are formatted through TextService on every read and raise no change
        /// notification.
        /// </summary>
        public string ScreenTitle => TextService.Format(Messages.Messages.delete_account_title, TextType.Title);
        public string PasswordHintText => TextService.Format(Messages.Messages.deleteaccount_inputfield_password_hint_label, TextType.Label);
        public string ForgotLoginButtonText => TextService.Format(Messages.Messages.deleteaccount_forgotlogin_button, TextType.Action);
        public string ConfirmCheckMarkSelectorText => TextService.Format(Messages.Messages.deleteaccount_confirm_checkmark, TextType.Body);
        public string DeleteAccountButtonText => TextService.Format(Messages.Messages.deleteaccount_delete_button, TextType.Action);
        public string PasswordErrorText => TextService.Format(Messages.Messages.deleteaccount_password_error_label, TextType.Action);
        public string AccountDeletedText => TextService.Format(Messages.Messages.delete_account_deleted_label, TextType.Label);
        public string NotAllowedText => TextService.Format(Messages.Messages.delete_account_not_allowed_label, TextType.Label);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string TitleText
        {
            get => _titleText;
            set
            {
                _titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        public string BodyText
        {
            get => _bodyText;
            set
            {
                _bodyText = value;
                RaisePropertyChanged(() => BodyText);
            }
        }

        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
                // Every password edit recalculates the button state, so clearing the field
                // disables deletion again.
                UpdateDeleteAccountButtonState();
            }
        }

        public string PasswordInputFieldImage
        {
            get => _passwordInputFieldImage;
            set
            {
                _passwordInputFieldImage = value;
                RaisePropertyChanged(() => PasswordInputFieldImage);
            }
        }

        public string PasswordInputFieldErrorText
        {
            get => _passwordInputFieldErrorText;
            set
            {
                _passwordInputFieldErrorText = value;
                RaisePropertyChanged(() => PasswordInputFieldErrorText);
            }
        }

        public bool IsDeleteAccountButtonEnabled
        {
            get => _isDeleteAccountButtonDisabled;
            set
            {
                _isDeleteAccountButtonDisabled = value;
                RaisePropertyChanged(() => IsDeleteAccountButtonEnabled);
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                // The enabled flag is updated before the IsChecked change is raised.
                UpdateDeleteAccountButtonState();
                RaisePropertyChanged(() => IsChecked);
            }
        }
        public bool IsPasswordHidden
        {
            get => _isPasswordHidden;
            set
            {
                _isPasswordHidden = value;
                // Hidden shows basic_eye and visible shows basic_eye_strikethrough; reading
                // IsPasswordHidden here sees the value just stored.
                PasswordInputFieldImage = IsPasswordHidden ? "basic_eye" : "basic_eye_strikethrough";
                RaisePropertyChanged(() => IsPasswordHidden);
            }
        }
        public bool IsCanDeleteAccount
        {
            get => _isCanDeleteAccount;
            set
            {
                _isCanDeleteAccount= value;
                RaisePropertyChanged(() => IsCanDeleteAccount);
            }
        }

        public InputFieldContentState PasswordInputFieldContentState
        {
            get => _passwordInputFieldContentState;
            set
            {
                _passwordInputFieldContentState = value;
                RaisePropertyChanged(() => PasswordInputFieldContentState);
            }
        }
        public InputFieldInteractionState PasswordInputFieldInteractionState
        {
            get => _passwordInputFieldInteractionState;
            set
            {
                _passwordInputFieldInteractionState = value;
                // Focusing the field (Active) returns the content state to Normal, removing the
                // error look set for an invalid password; PasswordInputFieldErrorText is not
                // touched here.
                if (_passwordInputFieldInteractionState == InputFieldInteractionState.Active)
                {
                    PasswordInputFieldContentState = InputFieldContentState.Normal;
                }
                RaisePropertyChanged(() => PasswordInputFieldInteractionState);
            }
        }

        public DeleteAccountType ScreenType
        {
            get => _screenType;
            set
            {
                _screenType = value;
                RaisePropertyChanged(() => ScreenType);
            }
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            // Unlike the other setters, SetProperty raises the change only when a different task
            // is assigned.
            set => SetProperty(ref _loaderTask, value);
        }

        public IMvxAsyncCommand ForgotLoginCommand
        {
            // A new command instance is created every time this property is read.
            get => new MvxAsyncCommand(NavigateToForgotLoginAsync);
        }

        public IMvxAsyncCommand DeleteAccountCommand
        {
            // Wraps the deletion in an MvxNotifyTask held in LoaderTask and returns its Task, so
            // the command completes when the deletion does. CanExecute reads
            // IsDeleteAccountButtonEnabled, so the command reports it cannot run while the
            // password is empty or the box is unchecked.
            get => new MvxAsyncCommand(() =>
            {
                LoaderTask = MvxNotifyTask.Create(OnExecuteDeleteAccountCommand);

                return LoaderTask.Task;
            }, () => IsDeleteAccountButtonEnabled);
        }

        public IMvxAsyncCommand ToggleVisibilityPasswordCommand { get => MvxUtils.CreateAsyncCommand(ToggleVisibilityPassword); }

        public DeleteAccountViewModel(IUserService userService, IServiceErrorHandlingService serviceErrorHandlingService, IAccountService accountService) : base()
        {
            _userService = userService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _accountService = accountService;
            ScreenType = DeleteAccountType.None;
        }

        public override void Prepare(DeleteAccountNavigationParameter param)
        {
            base.Prepare();
            // A null param throws here; Initialize relies on ScreenType being set by this point.
            ScreenType = param.DeleteAccountType;
            BodyText = param.BodyText;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            // Starts disabled and is recomputed only when Password or IsChecked is next assigned.
            IsDeleteAccountButtonEnabled = false;
            await GetUserInfo();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Saves only what GetUserInfo cannot rebuild; the title and user name are recomputed
            // on reload, and IsChecked is not saved.
            SaveStateToBundle(bundle, nameof(Password), Password);
            SaveStateToBundle(bundle, nameof(BodyText), BodyText);
            SaveStateToBundle(bundle, nameof(ScreenType), ScreenType);
        }

        protected async override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Restoring Password runs UpdateDeleteAccountButtonState; with IsChecked still false,
            // the button stays disabled until the box is ticked again.
            Password = ReloadFromBundle(state, nameof(Password), Password);
            BodyText = ReloadFromBundle(state, nameof(BodyText), BodyText);
            // ScreenType must be restored before GetUserInfo, because the title and
            // IsCanDeleteAccount are chosen from it.
            ScreenType = ReloadFromBundle(state, nameof(ScreenType), ScreenType);
            await GetUserInfo();
        }

        private async Task GetUserInfo()
        {
            // For a cannot-delete screen, the title and flag are set without calling the user
            // service, so no user name is loaded.
            if (ScreenType == DeleteAccountType.CannotDeleteAccount)
            {
                TitleText = TextService.Format(Messages.Messages.delete_account_cannot_title, TextType.Title);
                IsCanDeleteAccount=false;
                return;
            }

            var userInfo = await _userService.GetRegisteredUserAsync();
            // With no registered user the method stops here. TitleText and IsCanDeleteAccount keep
            // their previous values, even for CanDeleteAccount.
            if (userInfo == null)
            {
                return;
            }

            UserName = userInfo.Username;

            // Only CanDeleteAccount sets the can-delete title and flag; for None or any other type
            // the title stays unset and only UserName is filled.
            if (ScreenType == DeleteAccountType.CanDeleteAccount)
            {
                TitleText = TextService.Format(Messages.Messages.delete_account_can_title, TextType.Title);
                IsCanDeleteAccount = true;
            }

            
        }

        private async Task NavigateToForgotLoginAsync()
        {
            await NavigationService.Navigate<RequestLoginInformationStartViewModel>();
        }

        private async Task OnExecuteDeleteAccountCommand()
        {
            await DeleteAccountAsync();
        }

        private async Task DeleteAccountAsync()
        {
            // Sends the currently bound password; the callbacks receive either a
            // DeleteAccountResultType or a ServiceStatus.
            await _accountService.DeleteAccountAsync(
                Password,
                HandleSuccessResultAsync,
                HandleErrorAsync);
        }

        private async Task HandleSuccessResultAsync(DeleteAccountResultType result)
        {
            // Only Deleted leaves the screen. NotAllowed and PasswordInvalid keep the user here,
            // and any other result is ignored.
            switch(result)
            {
                case DeleteAccountResultType.Deleted:
                    SendAnalytics(AnalyticsEvents.event_delete_account_success);
                    // The toast is tagged with HomeSubViewModel's analytics name because the next
                    // step navigates there.
                    await AppToastService.ShowToast(AccountDeletedText, HomeSubViewModel.AnalyticsComponentName, ToastState.Positive, memberName: nameof(HandleSuccessResultAsync));
                    await NavigationService.CleanNavigate<HomeSubViewModel>();

                    break;
                case DeleteAccountResultType.NotAllowed:
                    await AppToastService.ShowToast(NotAllowedText, AnalyticsComponentName, ToastState.Error, memberName: nameof(HandleSuccessResultAsync));
                    break;
                case DeleteAccountResultType.PasswordInvalid:
                    PasswordInputFieldErrorText = PasswordErrorText;
                    PasswordInputFieldContentState = InputFieldContentState.Error;
                    break;
                default:
                    break;
            }
        }

        private async Task HandleErrorAsync(MeltaVo.Core.Services.ServiceStatus status)
        {
            SendAnalytics(AnalyticsEvents.event_delete_account_failed);

            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(DeleteAccountAsync));
        }

      
        private void ToggleVisibilityPassword()
        {
            IsPasswordHidden = !IsPasswordHidden;
        }

        private void UpdateDeleteAccountButtonState()
        {
            // Example: Password "abc" with IsChecked false gives false; a non-empty password
            // together with a ticked box gives true.
            IsDeleteAccountButtonEnabled = !string.IsNullOrEmpty(Password) && IsChecked;
        }
    }
}
